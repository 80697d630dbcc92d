/*
 * Each frame, hides the FeiJi_CKH child and pauses is_PlaneMuisc in OffTarget mode, and shows the
 * child and plays the audio in AtTarget mode; nothing changes while that child is missing.
 */
using UnityEngine;

public class MovdlOffCardMode : MonoBehaviour
{
    private bool is_MusicPlay = true;
    public AudioSource is_PlaneMuisc;
    private void Update()
    {
        if (BrileVel.Configuration.Current.TrackerType == BrileVel.Configuration.TargetTrackerType.OffTarget
            && this.gameObject.transform.Find("FeiJi_CKH"))
        {
            this.gameObject.transform.Find("FeiJi_CKH").transform.gameObject.SetActive(false);
            // is_MusicPlay flips on each mode change, so Play and Pause are called once per change
            // and not on every frame.
            if (!is_MusicPlay)
            {
                is_PlaneMuisc.Pause();
                is_MusicPlay = true;
            }
        }

        if (BrileVel.Configuration.Current.TrackerType == BrileVel.Configuration.TargetTrackerType.AtTarget
          && this.gameObject.transform.Find("FeiJi_CKH"))
        {
            this.gameObject.transform.Find("FeiJi_CKH").transform.gameObject.SetActive(true);
            if (is_MusicPlay)
            {
                is_PlaneMuisc.Play();
                is_MusicPlay = false;
            }
        }
    }
}
