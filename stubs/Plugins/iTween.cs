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
    private int step = 1;

    // Keys as MoveByPath passes them: path (Transform[]), speed (units per second), movetopath, orienttopath,
    // looptype ("loop" restarts at the first point, "pingPong" turns back, anything else stops at the end).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.path = args["path"] as Transform[];
        tween.speed = args["speed"] != null ? Convert.ToSingle(args["speed"]) : 10f;
        tween.orientToPath = args["orienttopath"] is bool orient && orient;
        tween.loopType = args["looptype"]?.ToString();
        if (tween.path != null && tween.path.Length > 0 && !(args["movetopath"] is bool toPath && toPath))
        {
            target.transform.position = tween.path[0].position;
            tween.next = 1;
        }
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
            if (next >= path.Length || next < 0)
            {
                if (loopType == "loop")
                {
                    transform.position = path[0].position;
                    next = Math.Min(1, path.Length - 1);
                }
                else if (loopType == "pingPong" && path.Length > 1)
                {
                    step = -step;
                    next = step < 0 ? path.Length - 2 : 1;
                }
                else
                {
                    Destroy(this);
                    return;
                }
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
                next += step;
            }
            else
            {
                transform.position = transform.position + offset * (left / distance);
                left = 0f;
            }
        }
    }
}
