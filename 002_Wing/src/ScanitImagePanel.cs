/*
 * Shows the image for the tracked model as a draggable, pinch-zoomable picture, along with a name,
 * a pop-up menu, a text detail list and narration play and pause buttons. The image and texts come
 * from PlatformUtils.ModelUrl, ModelTipsName and ModelInfo and are refreshed on every show. The
 * starting position and icon scale are saved at setup, so a double tap or the next show can put
 * the image back. Closing destroys the spawned model objects under the tracker target, turns the
 * AR camera back on, clears the shared model fields and switches to ScanitPanel.
 */
using FairyGUI;
using System;
using UnityEngine;
using Wing.Tools.UWebCache;

public class ScanitImagePanel : BasePanel
{
    private GObject bounds;
    private GButton gButtonImage;
    private GTextField imageName;

    private GGroup groupTextDetail;
    private Controller ctrPopUpBack;
    private GList textDetailList;

    private GTextField detailName;

    /// <summary>
    /// The image button's position at setup, used as the reset point by IsDoubleClick and OnShown.
    /// </summary>
    private Vector3 imagePosition;

    private Vector2 imageScale;

    private GButton buttonAudiosPause;
    private GButton buttonAudiosPlay;

    /// <summary>
    /// Touch positions from the previous pinch frame; each frame's scale change is measured against
    /// them.
    /// </summary>
    private Touch oldTouch1;
    private Touch oldTouch2;

    private TrackerObjectManager trackerObjectManager;
    private float mouseExtendScale = 1f;

    public ScanitImagePanel(String packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        gButtonImage = contentPane.GetChild("Image").asButton;
        gButtonImage.SetPivot(0.5f,0.5f);
        gButtonImage.draggable = true;
        gButtonImage.icon = PlatformUtils.ModelUrl;

        imagePosition = gButtonImage.position;

        imageScale = gButtonImage.GetChild("icon").scale;

        ctrPopUpBack = contentPane.GetController("ImagePopUp");
        ctrPopUpBack.SetSelectedPage("Default");

        groupTextDetail = contentPane.GetChild("GroupTextDetail").asGroup;
        textDetailList = contentPane.GetChild("ListTextDetail").asList;

        imageName = contentPane.GetChild("Name").asTextField;
        imageName.text = PlatformUtils.ModelTipsName;

        detailName = contentPane.GetChild("DetailName").asTextField;

        buttonAudiosPause = contentPane.GetChild("ButtonAudiosPause").asButton;
        buttonAudiosPlay = contentPane.GetChild("ButtonAudiosPlay").asButton;

        gButtonImage.onClick.Add(IsDoubleClick);

        contentPane.GetChild("ButtonCloseSelf").onClick.Add(() => {
            // Every DestroyModelPrefab under the tracker target removes its object, so no model
            // stays in the scene once the scan screen returns.
            DestroyModelPrefab[] destroyModelPrefabs = BrileVel.Configuration.Current.TrackerObjectTarget.GetComponentsInChildren<DestroyModelPrefab>();
            foreach (var item in destroyModelPrefabs)
            {
                item.DestroyGameObject();
            }
            PlatformUtils.ModelName = string.Empty;
            ArService.CameraDevice().enabled = true;
            gButtonImage.icon = $"";
            Hide();
            PlatformUtils.IsInfoScanitImagePanel = false;
            imageName.text = PlatformUtils.ModelUrl = PlatformUtils.ModelInfo = PlatformUtils.ModelTipsName = string.Empty;
            ToOtherPanel(UIPanelType.ScanitPanel);
        });

        contentPane.GetChild("ButtonPopUp").onClick.Add(()=>{
            ctrPopUpBack.selectedPage = ctrPopUpBack.selectedPage == "Default" ? "PopUp" : "Default";
        });

        contentPane.GetChild("ButtonDetails").onClick.Add(() => {
            // The detail list holds a single item containing all of ModelInfo, and it scrolls back
            // to the top each time it opens.
            groupTextDetail.visible = true;
            detailName.text = PlatformUtils.ModelTipsName;
            textDetailList.itemRenderer = RenderListItemTextDetail;
            textDetailList.numItems = 1;
            textDetailList.scrollPane.posY = 0;
        });

        buttonAudiosPause.onClick.Add(() => {
            PlatformUtils.TDAA_CUSTOM("扫描_讲解音频","讲解音频关");
            // The buttons swap visibility only while a tracked object exists; with none, both stay
            // as they are.
            if (BrileVel.Configuration.Current.TrackerObject != null)
            {
                trackerObjectManager.VoicePause();
                buttonAudiosPlay.visible = true;
                buttonAudiosPause.visible = false;
            }
            DYQDebug.Log("讲解音频关");
        });

        buttonAudiosPlay.onClick.Add(() => {
            PlatformUtils.TDAA_CUSTOM("扫描_讲解音频","讲解音频开");
            if (BrileVel.Configuration.Current.TrackerObject != null)
            {
                trackerObjectManager.VoicePlay();
                buttonAudiosPlay.visible = false;
                buttonAudiosPause.visible = true;
                DYQDebug.Log("讲解音频开");
            }
        });

        contentPane.GetChild("ButtonHideTextDetail").onClick.Add(() => {
            groupTextDetail.visible = false;
            detailName.text = string.Empty;
            textDetailList.numItems = 0;
        });
    }

    private void IsDoubleClick(EventContext context){
        // A double tap puts the button back at its saved position and resets the icon to zero
        // offset and scale one, undoing both drags and pinches.
        if(context.inputEvent.isDoubleClick){
            DYQDebug.Log("双击重置图片大小");
            gButtonImage.position = imagePosition;
            gButtonImage.GetChild("icon").position = Vector3.zero;
            gButtonImage.GetChild("icon").scale = Vector2.one;
        }
    }

    protected override void OnShown()
    {
        PlatformUtils.TDAA_PAGE_TrackPageBegin("进入AR扫描图片资源");
        imageName.text = PlatformUtils.ModelTipsName;
        gButtonImage.icon = PlatformUtils.ModelUrl;
        ctrPopUpBack.SetSelectedPage("Default");
        if (BrileVel.Configuration.Current.TrackerObject != null)
        {
            trackerObjectManager = BrileVel.Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>();
        }
        // Resets only when the button has moved or the icon scale differs from the one saved at
        // setup.
        if (gButtonImage.position != imagePosition || gButtonImage.GetChild("icon").scale != imageScale) {
            gButtonImage.position = imagePosition;
            gButtonImage.GetChild("icon").position = Vector3.zero;
            gButtonImage.GetChild("icon").scale = Vector2.one;
        }
    }

    protected override void OnHide(){
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("关闭AR扫描图片资源");
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Two fingers turn dragging off so that a pinch does not move the image. One finger turns
        // it back on, and with no touches the setting is left as it is.
        if (Input.touchCount == 2)
        {
            gButtonImage.draggable = false;
            Touch tempTouch1 = Input.GetTouch(0);
            Touch tempTouch2 = Input.GetTouch(1);

            // When the second finger has just landed, only the baseline is recorded, so the first
            // change is not measured from touches left over from an earlier pinch.
            if (tempTouch2.phase == TouchPhase.Began)
            {
                oldTouch2 = tempTouch2;
                oldTouch1 = tempTouch1;
                return;
            }

            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);

            float newDistance = Vector2.Distance(tempTouch1.position, tempTouch2.position);

            // Each 100 pixels of change in finger distance changes the scale by 1. For example, a
            // distance going from 200 to 250 gives 0.5, which takes scale 1 to 1.5.
            float offset = (newDistance - oldDistance) / 100;

            Vector2 iconScale = gButtonImage.GetChild("icon").scale;
            
            Vector2 tempScale = new Vector2(iconScale.x + offset, iconScale.y + offset);

            // A step that would leave the 0.5 to 5 range is dropped entirely rather than clamped,
            // so a scale of 4.8 with an offset of 0.5 stays at 4.8.
            if(tempScale.x >= 0.5f && tempScale.y >= 0.5f && tempScale.x <= 5f && tempScale.y <= 5f) {
                gButtonImage.GetChild("icon").scale = tempScale;
            }

            // Moving the baseline every frame makes each offset the change since the last frame,
            // not since the pinch began.
            oldTouch1 = tempTouch1;
            oldTouch2 = tempTouch2;
        }else if(Input.touchCount == 1){
            gButtonImage.draggable = true;
        }
        
    }

    /// <summary>
    /// Sizes the item to its text: the height is zeroed, the title is filled from ModelInfo, and
    /// the item then takes the title's height, so a 1200-high title gives 1200. A title height of
    /// zero falls back to 730.
    /// </summary>
    private void RenderListItemTextDetail(int index,GObject obj) {
        GButton button = (GButton)obj;
        obj.height = 0;
        button.title = PlatformUtils.ModelInfo;
        float t = button.GetChild("title").height;
        if(obj.height < t){
            obj.height = t;
        }else{
            obj.height = 730f;
        }
    }

    /// <summary>
    /// Unlike the pop-ups, this sets no pivot, so the zoom happens around whatever pivot the window
    /// already has.
    /// </summary>
    protected override void DoShowAnimation()
    {
        SetScale(0.1f, 0.1f);
        TweenScale(new Vector2(1, 1), 0.3f).OnComplete(OnShown);
    }

    protected override void DoHideAnimation()
    {
        TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(HideImmediately);
    }
    
    private void MouseExtend() {
        float mouseScroll = Input.GetAxis("Mouse ScrollWheel");

        if (mouseScroll <0)//缩小图片
        {
            if (mouseExtendScale > 0)//在放大的时候缩小
            {
                mouseExtendScale =0;
            }

            mouseExtendScale += mouseScroll * 5;
            Debug.Log("Zoom Out:\t" + mouseExtendScale);
        }

        if (mouseScroll >0)//放大图片
        {
            if (mouseExtendScale <0)//在缩小的时候放大
            {
                mouseExtendScale =0;
            }

            mouseExtendScale += mouseScroll * 5;
            Debug.Log("Zoom In:\t" + mouseScroll);
        }

        gButtonImage.GetChild("icon").scale = new Vector2(mouseExtendScale,mouseExtendScale);
    }
}
