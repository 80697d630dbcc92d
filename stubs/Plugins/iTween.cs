// Stand-in of the iTween animation plug-in: MoveTo moves the object along its path points at a constant speed, each frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private Transform[] path;
    private float speed;
    private bool orientToPath;
    private string loopType;
    private int next;

    // Keys as MoveByPath passes them: path (Transform[]), speed (units per second), movetopath (true: the object first
    // moves from where it is to the first point), orienttopath, looptype ("loop" restarts at the first point, anything
    // else stops at the end).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.path = args["path"] as Transform[];
        tween.speed = Convert.ToSingle(args["speed"]);
        tween.orientToPath = args["orienttopath"] is bool orient && orient;
        tween.loopType = args["looptype"]?.ToString();
    }

    public static void DrawLine(Transform[] line, Color color) { }

    public static void DrawPath(Transform[] path, Color color) { }

    void Update()
    {
        if (path == null || path.Length == 0)
        {
            Destroy(this);
            return;
        }
        float left = speed * Time.deltaTime;
        for (int guard = 0; left > 0f && guard <= 2 * path.Length; guard++)
        {
            if (next >= path.Length)
            {
                if (loopType != "loop")
                {
                    Destroy(this);
                    return;
                }
                transform.position = path[0].position;
                next = Math.Min(1, path.Length - 1);
            }
            Vector3 offset = path[next].position - transform.position;
            float distance = offset.magnitude;
            if (orientToPath && distance > 0f)
            {
                transform.rotation = Quaternion.Euler(new Vector3(-MathF.Asin(offset.y / distance) * 180f / MathF.PI, MathF.Atan2(offset.x, offset.z) * 180f / MathF.PI, 0f));
            }
            if (distance <= left)
            {
                transform.position = path[next].position;
                left -= distance;
                next++;
            }
            else
            {
                transform.position = transform.position + offset * (left / distance);
                left = 0f;
            }
        }
    }
}
