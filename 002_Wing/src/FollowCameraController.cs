/*
 * Runs per-frame easing for the current tracked model, driven by flags that presses and public
 * calls set. Two presses within 0.2 seconds start a reset that eases scale, position and rotation
 * toward rest values over several frames. isOffTarget and PlayAnimationTo3D move the tracked
 * target toward the OverlayPosition entry picked by the model's cameraFollowObjectIndex.
 * PlayAnimationTo2D snaps the model to that spot and eases it back to its origin. All steps read
 * the shared Configuration.Current objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BrileVel;

public class FollowCameraController : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Spots indexed by the model's cameraFollowObjectIndex, so it needs an entry for every index a
    /// model can report.
    /// </summary>
    public GameObject[] OverlayPosition;
    GameObject mAugmentationObject;
    /// <summary>
    /// Per-second Lerp factor for off-card moves; at 60 fps, 10 × 0.0167 covers about a sixth of
    /// the remaining gap each frame.
    /// </summary>
    private float offCardSpeed = 10;
    bool mDoAnimationTo2D;
    bool mDoAnimationTo3D;
    /// <summary>
    /// Set by PlayAnimationTo3D and cleared by PlayAnimationTo2D, which starts the return move only
    /// while it is set.
    /// </summary>
    bool mIsShowingOverlay;
    int cameraFollowObjectIndex;

    //双击旋转与恢复
    private float t1;
    /// <summary>
    /// t1 keeps the previous press time; realtimeSinceStartup ignores time scale, so the 0.2 second
    /// window holds while paused.
    /// </summary>
    private float t2;
    // The previous pointer click, kept apart from t1 so one tap's press and click are not two presses.
    private float tClick;
    private bool isDoubleClick = false;
    [HideInInspector]
    public bool isOffTarget = false;

    /// <summary>
    /// Clicks at 3.00 and 3.15 give 0.15, under 0.2, so a reset begins; tClick then moves on so the
    /// next click is compared with this one.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        t2 = Time.realtimeSinceStartup;
        if ((t2 - tClick) < 0.2f)   //如果间隔时间小于0.2秒则为双击事件
        {
            isDoubleClick = true;
        }
        tClick = t2;
    }

    void Update()
    {
        // Same test for the primary mouse button, against its own previous press in t1.
        if (Input.GetMouseButtonDown(0))
        {
            t2 = Time.realtimeSinceStartup;
            if ((t2 - t1) < 0.2f)
            {
                isDoubleClick = true;
            }
            t1 = t2;
        }
        if (isDoubleClick)
        {
            //复位3D模型，恢复到初始状态
            if (Configuration.Current.TrackerObject)
            {
                if (!PlatformUtils.IsShowModelPanel)//云导航模型底盘隐藏状态，3D模型重置调整
                {
                    Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().AutoRotate = false;
                    cameraFollowObjectIndex = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().cameraFollowObjectIndex;
                    // Each frame covers 30 × deltaTime of the gap to unit scale, the origin and
                    // the rotation of the object named 3D; at 60 fps that is half.
                    Configuration.Current.TrackerObject.transform.localScale = Vector3.Lerp(Configuration.Current.TrackerObject.transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 30);
                    Configuration.Current.TrackerObject.transform.localPosition = Vector3.Lerp(Configuration.Current.TrackerObject.transform.localPosition, Vector3.zero, Time.deltaTime * 30);
                    Configuration.Current.TrackerObject.transform.localRotation = Quaternion.Slerp(Configuration.Current.TrackerObject.transform.localRotation, GameObject.Find("3D").transform.localRotation, Time.deltaTime * 30);
                    // Vector3 == allows a tiny tolerance, so repeated Lerp passes it; then the
                    // reset stops and up-down rotation is enabled again.
                    if (Configuration.Current.TrackerObject.transform.localScale == Vector3.one && Configuration.Current.TrackerObject.transform.localPosition == Vector3.zero
                    && Configuration.Current.TrackerObject.transform.localEulerAngles == Vector3.zero)
                    {
                        //初始状态下，将上下旋转的标识置为真   
                        isDoubleClick = false;
                        Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().UpDownRotate = true;
                    }
                }
            }
            //模型底盘点击出现情况下，模型回归
            if (Configuration.Current.TrackerObject)
            {
                //资源库模型重置
                if (PlatformUtils.IsShowModelPanel)
                {
                    DYQDebug.Log("复位模型");
                    {
                        Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().AutoRotate = false;
                        Configuration.Current.TrackerObject.transform.localScale = Vector3.Lerp(Configuration.Current.TrackerObject.transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 30);
                        // Position and angles snap at once to z = 2 and the stored Rotation
                        // values; only scale eases, so the end test checks scale and position.
                        Configuration.Current.TrackerObject.transform.localPosition = new Vector3(0, 0, 2);
                        Configuration.Current.TrackerObject.transform.localEulerAngles = new Vector3(Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_x,
                            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_y,
                            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_z);

                        if (Configuration.Current.TrackerObject.transform.localScale == Vector3.one && Configuration.Current.TrackerObject.transform.localPosition == new Vector3(0, 0, 2))
                        {
                            //初始状态下，将上下旋转的标识置为真   
                            isDoubleClick = false;
                            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().UpDownRotate = true;
                        }
                    }
                }
            }
        }

        // Moves the tracked target, not the model, toward its overlay spot each frame until
        // position and angles both match.
        if (isOffTarget)
        {
            if (Configuration.Current.TrackerObject != null)
            {
                cameraFollowObjectIndex = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().cameraFollowObjectIndex;
                Configuration.Current.TrackerObjectTarget.transform.localPosition = Vector3.Lerp(Configuration.Current.TrackerObjectTarget.transform.localPosition, OverlayPosition[cameraFollowObjectIndex].transform.localPosition, Time.deltaTime * offCardSpeed);
                Configuration.Current.TrackerObjectTarget.transform.localRotation = Quaternion.Slerp(Configuration.Current.TrackerObjectTarget.transform.localRotation, OverlayPosition[cameraFollowObjectIndex].transform.localRotation, Time.deltaTime * offCardSpeed);

                if (Configuration.Current.ResourceCateImage)
                {
                    // Tilts the model's first child -90 on x while off the card; the return move
                    // resets it.
                    Configuration.Current.TrackerObject.transform.GetChild(0).transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
                }
                if (Configuration.Current.TrackerObjectTarget.transform.localPosition == OverlayPosition[cameraFollowObjectIndex].transform.localPosition && Configuration.Current.TrackerObjectTarget.transform.localEulerAngles == OverlayPosition[cameraFollowObjectIndex].transform.localEulerAngles)
                {
                    isOffTarget = false;
                }
            }
        }
        if (mDoAnimationTo2D)
        {
            if (Configuration.Current.TrackerObject != null)
            {
                cameraFollowObjectIndex = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().cameraFollowObjectIndex;
                mAugmentationObject.transform.localPosition = Vector3.Lerp(mAugmentationObject.transform.localPosition, OverlayPosition[cameraFollowObjectIndex].transform.localPosition, Time.deltaTime * offCardSpeed);
                mAugmentationObject.transform.localRotation = Quaternion.Slerp(mAugmentationObject.transform.localRotation, OverlayPosition[cameraFollowObjectIndex].transform.localRotation, Time.deltaTime * offCardSpeed);
                // Distance <= 0 ends only on an exact match; a factor of 1 or more, clamped by
                // Lerp, lands on it at once.
                if (Vector3.Distance(mAugmentationObject.transform.localPosition, OverlayPosition[cameraFollowObjectIndex].transform.localPosition) <= 0)
                {
                    mDoAnimationTo2D = false;

                    DYQDebug.Log("脱卡已到指定位置");
                }
            }
        }

        if (mDoAnimationTo3D)
        {
            // Factor 100 clamps t to 1 on any frame longer than 0.01 s, so the model usually
            // reaches the origin in one frame.
            mAugmentationObject.transform.localPosition = Vector3.Lerp(mAugmentationObject.transform.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 100);
            mAugmentationObject.transform.localRotation = Quaternion.Slerp(mAugmentationObject.transform.localRotation, Quaternion.identity, Time.deltaTime * 100);
            if (Configuration.Current.ResourceCateImage)
            {
                Configuration.Current.TrackerObject.transform.GetChild(0).transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            if (Vector3.Distance(mAugmentationObject.transform.localPosition, new Vector3(0, 0, 0)) <= 0)
            {
                mDoAnimationTo3D = false;

                DYQDebug.Log("回到卡上已到指定位置");
            }
        }

    }

    public void PlayAnimationTo3D()
    {
        // Moves the target, not the model, and raises mIsShowingOverlay so a later
        // PlayAnimationTo2D knows a return is owed.
        mAugmentationObject = Configuration.Current.TrackerObjectTarget;

        mDoAnimationTo2D = true;
        mIsShowingOverlay = true;
        mDoAnimationTo3D = false;
    }

    public void PlayAnimationTo2D()
    {
        mAugmentationObject = Configuration.Current.TrackerObject;

        mDoAnimationTo2D = false;
        if (mIsShowingOverlay)
        {
            // Uses the cameraFollowObjectIndex last stored by Update, placing the model at the
            // overlay spot before easing it back to the origin.
            mAugmentationObject.transform.localPosition = OverlayPosition[cameraFollowObjectIndex].transform.localPosition;
            mAugmentationObject.transform.localRotation = Configuration.Current.TrackerObject.transform.localRotation;
            mDoAnimationTo3D = true;
        }
        mIsShowingOverlay = false;
    }
}
