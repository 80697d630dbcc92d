/*
 * Starts an iTween move along the paths waypoints at constant speed, facing the direction of
 * travel, and draws the route as editor gizmos.
 */
using System.Collections;
using UnityEngine;

public class MoveByPath : MonoBehaviour
{

    public Transform[] paths;
    public float speed = 10.0f;
    public string loopType = "loop";

    // Use this for initialization
    void Start()
    {

        Hashtable hash = new Hashtable();
        hash.Add("path", paths);
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("speed", speed);
        // movetopath makes the object first travel from where it stands to the first waypoint.
        hash.Add("movetopath", true);
        hash.Add("orienttopath", true);
        hash.Add("looptype", loopType);

        iTween.MoveTo(this.gameObject, hash);
    }
    void OnDrawGizmos()
    {
        iTween.DrawLine(paths, Color.yellow);
        iTween.DrawPath(paths, Color.red);
    }
}
