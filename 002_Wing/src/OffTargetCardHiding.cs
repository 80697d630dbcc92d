/*
 * Each frame, deactivates the direct children of this object in OffTarget mode and reactivates
 * them in AtTarget mode; any other tracker type leaves them as they are.
 */
using UnityEngine;

public class OffTargetCardHiding : MonoBehaviour
{
    private GameObject hideObj;

    void Start()
    {
        hideObj = gameObject;
    }

    void Update()
    {
        if (BrileVel.Configuration.Current.TrackerType == BrileVel.Configuration.TargetTrackerType.OffTarget)
        {
            // Iterating a transform visits only direct children; deeper objects follow their
            // parent's active state.
            foreach (Transform item in hideObj.transform)
            {
                item.gameObject.SetActive(false);
            }
        }
        if (BrileVel.Configuration.Current.TrackerType == BrileVel.Configuration.TargetTrackerType.AtTarget)
        {
            foreach (Transform item in hideObj.transform)
            {
                item.gameObject.SetActive(true);
            }
        }
    }
}
