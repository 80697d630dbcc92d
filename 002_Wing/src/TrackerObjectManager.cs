/*
 * Drives one model in the two tracking modes read from Configuration.Current.TrackerType:
 * one-finger or mouse drags rotate it, two-finger pinches scale it between 0.3 and 3, and off
 * target, two fingers held close together pan it relative to the main camera. Start takes the
 * model, two voice sources, an effect source and another object from children 0 to 4, so that
 * child order is required. With AutoMove the model starts at the top of its mesh bounds and
 * descends while tracked. On the first OffTarget frame and each later switch, the rotation is
 * recorded for Rotation_x, Rotation_y and Rotation_z.
 */
using UnityEngine;
using System;
using BrileVel;

public class TrackerObjectManager : MonoBehaviour
{
    public int cameraFollowObjectIndex = 0;

    /// <summary>
    /// AudioSource 中文 FIRST_CHILD 1
    /// </summary>

    [HideInInspector]
    public AudioSource goModelVoiceSourceCN;

    /// <summary>
    /// AudioSource 英文 FIRST_CHILD 2
    /// </summary>
    [HideInInspector]
    public AudioSource goModelVoiceSourceEN;
    /// <summary>
    /// Degrees per second applied while a drag is in progress.
    /// </summary>
    public float rotateSpeed = 90.0f;

    /// <summary>
    /// When set, the object spins at 11 degrees per second about world Z every frame, and vertical
    /// drags in OffTarget mode are disabled.
    /// </summary>
    public bool AutoRotate = true;


    //是否中心围绕Y轴旋转        模型中心旋转
    public bool UpDownRotate;

    //是否播放前五秒动画
    private float voicePlayEffectAudioSecond = 3;

    /// <summary>
    /// True until the first OffTarget frame after Start or after a return to AtTarget; it makes
    /// RecordOriginalRotation run once per switch to OffTarget.
    /// </summary>
    private bool tempOffCardMark = true;

    /// <summary>
    /// 特效AudioSouce FIRST_CHILD 3
    /// </summary>
    private AudioSource goModelEffectAudio;

    /// <summary>
    /// 数字5 动态 FIRST_CHILD 4
    /// </summary>
    private GameObject goModelFiveObj;

    [HideInInspector]
    public GameObject goModel;

    /// <summary>
    /// 程序默认运行前5秒让模型在设备的正中心位置，显示效果等于AR屏幕当中的显示效果。 
    /// </summary>
    public bool AutoMove;
    //-----------------AT 模式---------------------//
    private UnityEngine.Touch oldTouch1;  //上次触摸点1(手指1)
    private UnityEngine.Touch oldTouch2;  //上次触摸点2(手指2)
    /// <summary>
    /// Last horizontal axis value; a drag rotates only when the new value differs from it.
    /// </summary>
    private float tempMouseXh = 0;
    //-------------------OFF 模式-----------------------//

    private float lastTouchDistance = 0;
    /// <summary>
    /// Set when a touch begins in pan mode and cleared when one ends; panning moves the object only
    /// while it is set.
    /// </summary>
    private Transform pickedObject = null;
    //-----------OFF 模型移动范围-------
    private float startPositionZ;
    private float endPositionZ;
    /// <summary>
    /// Finger spread in pixels that separates pinch scaling from panning in OffTarget mode; Start
    /// sets it to a fifth of the screen width on a pad and a third otherwise, for example 360 on a
    /// 1080-pixel-wide phone.
    /// </summary>
    private int screenWidth;

    /// <summary>
    /// Euler angles saved by RecordOriginalRotation; they read 0 until the first OffTarget record.
    /// </summary>
    private float rotation_x;
    private float rotation_y;
    private float rotation_z;
    // Use this for initialization
    void Start()
    {
        AudioListener.pause = false;

        goModel = transform.GetChild(0).gameObject;
        goModelVoiceSourceCN = transform.GetChild(1).gameObject.GetComponent<AudioSource>();
        goModelVoiceSourceEN = transform.GetChild(2).gameObject.GetComponent<AudioSource>();
        goModelEffectAudio = transform.GetChild(3).gameObject.GetComponent<AudioSource>();
        goModelFiveObj = transform.GetChild(4).gameObject;


        // With AutoMove the effect audio plays first and the language voice waits for
        // StopEffectAudio; otherwise the voice starts at once.
        if (AutoMove)
        {
            StartModelMoveCenter();
            if (goModelEffectAudio != null)
            {
                if (!goModelEffectAudio.isPlaying)
                {
                    goModelEffectAudio.Play();
                }
            }
            // A delay of 0 falls back to 3 seconds.
            Invoke("StopEffectAudio", (voicePlayEffectAudioSecond == 0 ? 3 : voicePlayEffectAudioSecond));
        }
        else
        {
            this.VoicePlay();
        }
        if (PlatformUtils.IsPad())
        {
            screenWidth = Screen.width / 5;
        }
        else
        {
            screenWidth = Screen.width / 3;
        }
    }

    private void StopEffectAudio()
    {
        // Child 4 is hidden only if the effect audio was still playing; the voice starts either
        // way.
        if (goModelEffectAudio != null)
        {
            if (goModelEffectAudio.isPlaying)
            {
                goModelEffectAudio.Stop();
                goModelFiveObj.SetActive(false);
            }
        }
        this.VoicePlay();
    }

    public void VoicePlay()
    {
        // Only en and cn have a voice, so any other language plays nothing; a voice already
        // playing is not restarted.
        if (Configuration.Current.AutoVoice)
        {
            if (Configuration.Current.Language == "en" && !goModelVoiceSourceEN.isPlaying)
            {
                goModelVoiceSourceEN.Play();
            }
            if (Configuration.Current.Language == "cn" && !goModelVoiceSourceCN.isPlaying)
            {
                goModelVoiceSourceCN.Play();
            }
        }

    }

    public void VoicePause()
    {
        // Unlike VoicePlay, pausing does not check AutoVoice.
        if (Configuration.Current.Language == "en" && goModelVoiceSourceEN.isPlaying)
        {
            goModelVoiceSourceEN.Pause();
        }
        if (Configuration.Current.Language == "cn" && goModelVoiceSourceCN.isPlaying)
        {
            goModelVoiceSourceCN.Pause();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // A one-finger drag on devices, or a held left mouse button on other platforms, counts as
        // a rotation drag, with Mouse X and Mouse Y giving its direction; drags rotate nothing
        // while ResourceCateImage is true.
        if ((Input.touchCount == 1 && Input.GetTouch(0).phase == UnityEngine.TouchPhase.Moved) || (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Input.GetMouseButton(0)))
        {
            float h = Input.GetAxis("Mouse X");
            float v = Input.GetAxis("Mouse Y");
            if (Configuration.Current.TrackerType==Configuration.TargetTrackerType.AtTarget&&Configuration.Current.ResourceCateImage == false)
            {
                this.UpDownRotate = false;
                // Only a mostly horizontal drag rotates here, one step of rotateSpeed times
                // deltaTime about world Z with the sign of h; vertical drags do nothing in
                // AtTarget mode.
                if (Mathf.Abs(h) >= Mathf.Abs(v))//这个判断会受设备影响，敏感度不同导致判断错误
                {
                    if (h != tempMouseXh)
                    {
                        if (h > 0)
                            transform.Rotate(0, 0, rotateSpeed * Time.deltaTime, Space.World);
                        else
                            transform.Rotate(0, 0, -rotateSpeed * Time.deltaTime, Space.World);
                    }
                    tempMouseXh = h;
                }
            }
            else if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OffTarget && Configuration.Current.ResourceCateImage == false)
            {
                if (Mathf.Abs(h) >= Mathf.Abs(v))//横鼠标
                {
                    if (h != tempMouseXh)
                    {
                        if (h > 0)
                            transform.Rotate(0, 0, rotateSpeed * Time.deltaTime, Space.World);
                        else
                            transform.Rotate(0, 0, -rotateSpeed * Time.deltaTime, Space.World);
                    }
                    tempMouseXh = h;
                }
                else //竖鼠标
                {

                    // Vertical drags tilt the object about its own X axis, and only while
                    // UpDownRotate is set, which OffTarget mode ties to AutoRotate being off.
                    if (UpDownRotate)
                    {
                        if (v > 0)
                            transform.Rotate(rotateSpeed * Time.deltaTime, 0, 0, Space.Self);
                        else
                            transform.Rotate(-rotateSpeed * Time.deltaTime, 0, 0, Space.Self);
                    }
                }

            }
        }
        if (AutoRotate)
        {
            transform.Rotate(0, 0, -11f * Time.deltaTime, Space.World);
        }

        //--------------AR模式--------------------//
        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.AtTarget)
        {
            this.UpDownRotate = false;
            // While tracked, AutoMove keeps lowering the model toward the bottom of its bounds.
            if (AutoMove)
            {
                ModelMoveCenter();
            }
            if (Input.touchCount == 2)
            {
                UnityEngine.Touch tempTouch1 = Input.GetTouch(0);
                UnityEngine.Touch tempTouch2 = Input.GetTouch(1);

                //触摸第二次时
                if (tempTouch2.phase == UnityEngine.TouchPhase.Began)
                {
                    // When the second finger lands, both touches become the baseline and Update
                    // ends for this frame, which also skips the tracker-mark update at the end.
                    oldTouch2 = tempTouch2;
                    oldTouch1 = tempTouch1;
                    return;
                }
                else
                {
                    //计算新老两点距离的变化
                    float oldDistance = UnityEngine.Vector2.Distance(oldTouch1.position, oldTouch2.position);
                    float newDistance = UnityEngine.Vector2.Distance(tempTouch1.position, tempTouch2.position);
                    //两个距离之差，为正表示放大手势， 为负表示缩小手势
                    float offset = (newDistance - oldDistance) / 100;

                    // Example: fingers going from 400 to 500 pixels apart give an offset of 1,
                    // adding 1 to each axis; a result outside 0.3 to 3 on any axis is dropped
                    // rather than clamped, so the scale stays where it was.
                    UnityEngine.Vector3 scale = transform.localScale;
                    UnityEngine.Vector3 tempScale = new UnityEngine.Vector3(scale.x + offset, scale.y + offset, scale.z + offset);
                    if (tempScale.x >= 0.3f && tempScale.y >= 0.3f && tempScale.z >= 0.3f && tempScale.x <= 3f && tempScale.y <= 3f && tempScale.z <= 3f)
                    {
                        transform.localScale = tempScale;
                    }

                    // The baseline moves every frame, so each frame scales by that frame's change
                    // in spread alone.
                    oldTouch1 = tempTouch1;
                    oldTouch2 = tempTouch2;

                }
            }

        }
        else
        //---------------OFFMODE------------------//
        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OffTarget)
        {
            // In OffTarget mode vertical tilting is available exactly when the automatic spin is
            // off.
            if (AutoRotate)
            {
                this.UpDownRotate = false;
            }
            else
            {
                this.UpDownRotate = true;
            }
            // AutoMove snaps the model to the bottom of its bounds and hides child 4 on every
            // OffTarget frame.
            if (AutoMove)
            {
                goModelFiveObj.SetActive(false);
                goModel.transform.localPosition = new UnityEngine.Vector3(0, 0, startPositionZ);
            }

            if (Input.touchCount > 1)
            {
                // Fingers at least screenWidth apart pinch-scale as in AtTarget mode; fingers
                // closer together pan the model instead.
                UnityEngine.Touch tempTouch1 = Input.GetTouch(0);
                UnityEngine.Touch tempTouch2 = Input.GetTouch(1);

                //计算新老两点距离
                float onCreateDis = UnityEngine.Vector2.Distance(tempTouch1.position, tempTouch2.position);

                //非平移缩放模型SCALE
                if (onCreateDis >= screenWidth)
                {
                    //触摸第二次时
                    if (tempTouch2.phase == UnityEngine.TouchPhase.Began)
                    {
                        oldTouch2 = tempTouch2;
                        oldTouch1 = tempTouch1;
                        return;
                    }
                    else
                    {
                        //计算新老两点距离的变化
                        float oldDistance = UnityEngine.Vector2.Distance(oldTouch1.position, oldTouch2.position);
                        float newDistance = UnityEngine.Vector2.Distance(tempTouch1.position, tempTouch2.position);
                        //两个距离之差，为正表示放大手势， 为负表示缩小手势
                        float offset = (newDistance - oldDistance) / 100;

                        UnityEngine.Vector3 scale = transform.localScale;
                        UnityEngine.Vector3 tempScale = new UnityEngine.Vector3(scale.x + offset, scale.y + offset, scale.z + offset);
                        if (tempScale.x >= 0.3f && tempScale.y >= 0.3f && tempScale.z >= 0.3f && tempScale.x <= 3f && tempScale.y <= 3f && tempScale.z <= 3f)
                        {
                            transform.localScale = tempScale;
                        }

                        oldTouch1 = tempTouch1;
                        oldTouch2 = tempTouch2;

                    }
                }
                else //平行移动MOVE
                {
                    // Keeping the baseline current while panning means a later spread past the
                    // threshold scales from the latest positions instead of jumping.
                    oldTouch1 = tempTouch1;
                    oldTouch2 = tempTouch2;

                    UnityEngine.Vector2 position1 = Input.GetTouch(0).position;
                    UnityEngine.Vector2 position2 = Input.GetTouch(1).position;
                    float currDist = UnityEngine.Vector2.Distance(position1, position2);

                    foreach (var touch in Input.touches)
                    {

                        if (touch.phase == TouchPhase.Began)
                        {

                            pickedObject = this.transform;
                        }
                        else if (touch.phase == TouchPhase.Moved)
                        { 
                            // A move pans only while the finger spread has changed by less than 10
                            // pixels since the last frame, so two fingers sliding together pan and
                            // a spreading pair does not.
                            if (pickedObject != null && Math.Abs(Math.Abs(currDist) - Math.Abs(lastTouchDistance)) < 10)
                            {
                                Vector2 delta = touch.deltaPosition; //触摸手指移动位置
                                // This local hides the screenWidth field, so the percentages use
                                // the full screen size.
                                float screenWidth = Screen.width; //屏幕宽度
                                float screenHeight = Screen.height;//屏幕高度
                                //获取鼠标移动百分比
                                float percent_x = delta.x / screenWidth;
                                float percent_y = delta.y / screenHeight;
                                //鼠标距离物体的距离
                                Vector3 distance = pickedObject.transform.position - Camera.main.transform.position;
                                //根据距离计算实际的视野宽高
                                float dis_z = distance.magnitude;
                                //视野角度
                                float fov = Camera.main.fieldOfView * Mathf.Deg2Rad;
                                //distan*tan（角度的一半）
                                float ftan = dis_z * Mathf.Tan(fov / 2);
                                //屏幕移动的百分比等于视野的百分比
                                var v3 = new Vector3(ftan * percent_x, ftan * percent_y, 0);
                                // Example: 10 units from the camera with a 60 degree field of
                                // view, ftan is 10 × tan 30° ≈ 5.77; a 108-pixel move on a
                                // 1080-pixel-wide screen is 0.1 of the width and shifts the object
                                // about 0.58 units along the camera's right axis, turned into
                                // world space here.
                                var v3_d = Camera.main.transform.TransformDirection(v3);
                                pickedObject.position += v3_d;
                            }
                        }
                        else if (touch.phase == TouchPhase.Ended)
                        {
                            pickedObject = null;
                        }
                    }
                    // Kept as the reference for the next frame's 10-pixel spread check.
                    lastTouchDistance = onCreateDis;
                }
            }
        }

        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OffTarget)
        {
            if (tempOffCardMark)
            {
                // The rotation is read half a second after the switch; entering AtTarget clears
                // the mark so the next switch records again.
                Invoke("RecordOriginalRotation", 0.5f);
                tempOffCardMark = false;
            }
        }
        else if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.AtTarget)
        {
            if (!tempOffCardMark)
            {
                tempOffCardMark = true;
            }

        }
    }
    /// <summary>
    /// 运行前5秒开启模型的自动移动 ，显示效果等于AR屏幕当中的显示效果。
    /// </summary>
    private void StartModelMoveCenter()
    {
        // Uses the first MeshFilter on this object or its children; the Y size of its mesh bounds
        // sets the Z range. Example: a height of 2 gives a range of -1 to 1 and places the model
        // at 1.
        MeshFilter meshFilter = this.transform.GetComponentInChildren<MeshFilter>();
        startPositionZ = -(meshFilter.mesh.bounds.size.y / 2);
        endPositionZ = (meshFilter.mesh.bounds.size.y / 2);
        goModel.transform.localPosition = new UnityEngine.Vector3(0, 0, endPositionZ);
        DYQDebug.Log(startPositionZ);
		DYQDebug.Log(endPositionZ);
		DYQDebug.Log(goModel);
    }

    /// <summary>
    /// 将模型移动到屏幕个中心
    /// </summary>
    private void ModelMoveCenter()
    {
        // Each call lowers the top of the range by 0.5 units per second and moves the model with
        // it; once it falls below startPositionZ the check fails and the descent stops, so a
        // height of 2 takes about 4 seconds.
        if (goModel.transform.localPosition.z >= startPositionZ && goModel.transform.localPosition.z <= endPositionZ)
        {
            endPositionZ -= 0.5f * Time.deltaTime;
            goModel.transform.localPosition = new UnityEngine.Vector3(0, 0, endPositionZ);
        }
    }
    private void RecordOriginalRotation()
    {
        rotation_x = this.transform.localRotation.eulerAngles.x;
        rotation_y = this.transform.localRotation.eulerAngles.y;
        rotation_z = this.transform.localRotation.eulerAngles.z;
    }

    public float Rotation_x
    {
        get
        {
            return rotation_x;
        }
    }

    public float Rotation_y
    {
        get
        {
            return rotation_y;
        }
    }

    public float Rotation_z
    {
        get
        {
            return rotation_z;
        }
    }
}
