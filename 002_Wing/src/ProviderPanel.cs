/*
 * Runs the catalogue activation flow as pages of one controller: a cover page with the catalogue
 * image and name, a code-entry page, a confirmation page, and then either a success page or a
 * return to code entry. The confirmed code is sent with PlatformUtils.IsGetAsyncNum to
 * Album.ActiveAsync. The close buttons reset the controller to the cover page and clear the code.
 * Hiding clears the image and cancels any pending image download.
 */
using FairyGUI;
using System;
using UnityEngine;
using Wing.Tools.UWebCache;
using System.Threading.Tasks;

public class ProviderPanel : BasePanel
{
    /// <summary>
    /// Selects the visible step of the flow; each close button sets it back to GroupBigImage.
    /// </summary>
    private Controller ctrProvider;
    private GTextInput providerNum;
    private GTextField messageTips;

    private GLoader bigImageicon;
    private GLoader bigImageiconTwo;
    private GTextField bigImageName;
    private GTextField bigImageNameTwo;
    private GTextField tips1Tips;

    private GTextField tipsOK;

    public ProviderPanel(String packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        ctrProvider = contentPane.GetController("CtrProvider");
        ctrProvider.SetSelectedPage("GroupBigImage");

        bigImageicon = contentPane.GetChild("BigImageicon").asLoader;
        bigImageiconTwo = contentPane.GetChild("BigImageiconTwo").asLoader;
        bigImageName = contentPane.GetChild("BigImageName").asTextField;
        bigImageNameTwo = contentPane.GetChild("BigImageNameTwo").asTextField;

        contentPane.GetChild("ButtonProderNum").onClick.Add(()=>{
            ctrProvider.SetSelectedPage("GroupProviderNum");
        });

        tips1Tips = contentPane.GetChild("Tips1Tips").asTextField;
        // OnShown and LoadTexture rewrite both tip texts before they are seen, so these first
        // values only cover the initial layout.
        tips1Tips.text = $"您将激活[color=#3478F7]【{PlatformUtils.IsAtlasImageName}】 [/color]\n[color=#762A41]请确认当前激活和您购买的图录为同一本。[/color]";

        tipsOK = contentPane.GetChild("TipsOK").asTextField;
        tipsOK.text = $"成功激活[color=#762A41]【{PlatformUtils.IsAtlasImageName}】 [/color]";

        providerNum = contentPane.GetChild("ProviderNums").asTextInput;
        messageTips = contentPane.GetChild("MessageTips").asTextField;

        // Cancel handlers report the cancel through TDAA_CUSTOM, return to the cover page and
        // clear the code before hiding, so a reopened panel starts on the cover page with no code.
        contentPane.GetChild("ButtonBack").onClick.Add(()=>{
            PlatformUtils.TDAA_CUSTOM("激活_取消","取消");
            ctrProvider.SetSelectedPage("GroupBigImage");
            providerNum.text = "";
            Hide();
        });

        contentPane.GetChild("ButtonGetProviderNum").onClick.Add(ButtonGetProviderNum);

        contentPane.GetChild("ButtonCloseProvider").onClick.Add(()=>{
            PlatformUtils.TDAA_CUSTOM("激活_取消","取消");
            ctrProvider.SetSelectedPage("GroupBigImage");
            providerNum.text = "";
            Hide();
        });

        contentPane.GetChild("ButtonYes").onClick.Add(()=>{
            // An empty text or the placeholder prompt counts as no code: a prompt appears for two
            // seconds and the entry page stays.
            if(string.IsNullOrEmpty(providerNum.text) || providerNum.text == "输入授权码"){
                messageTips.text = "请输入授权码！";
                Timers.inst.Add(2f,1, (para)=> {
                    messageTips.text = "";
                }); 
                return;
            }
            // While ListAtlasPanel shows its GroupProvider group, the name on screen comes from
            // bigImageName rather than PlatformUtils, so both tip texts are rebuilt from it before
            // confirmation.
            if(uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("GroupProvider").visible){
                DYQDebug.Log(bigImageName.text);
                tips1Tips.text = $"您将激活[color=#3478F7]【{bigImageName.text}】 [/color]\n[color=#762A41]请确认当前激活和您购买的图录为同一本。[/color]";
                tipsOK.text = $"成功激活[color=#762A41]【{bigImageName.text}】 [/color]";
            }
            ctrProvider.SetSelectedPage("GroupProviderTips");
        });

        contentPane.GetChild("ButtonCloseProviderTips").onClick.Add(()=>{
            PlatformUtils.TDAA_CUSTOM("激活_取消","取消");
            ctrProvider.SetSelectedPage("GroupBigImage");
            providerNum.text = "";
            Hide();
        });

        contentPane.GetChild("ButtonYesTips").onClick.Add(()=>{
            // The callback runs on the main thread's synchronization context and queues the result
            // handling on a near-zero one-shot FairyGUI timer.
            ArApiProvider.Instance.Album.ActiveAsync(PlatformUtils.IsGetAsyncNum, providerNum.text).ContinueWith(rlt => {
                Timers.inst.Add(0.001f,1, (param)=> {
                    if (rlt.Exception == null)
                    {
                        DYQDebug.Log(rlt.Result);
                        // A true result clears the code and moves to the success page;
                        // IsProviderSuccess is only set true later, by ButtonAtlasOK.
                        if(rlt.Result){
                            providerNum.text = "";
                            ctrProvider.SetSelectedPage("GroupProviderOK");
                        }else{
                            PlatformUtils.TDAA_CUSTOM("激活_确认","激活失败");
                            ctrProvider.SetSelectedPage("GroupProviderNum");
                            DYQDebug.Log(rlt.Exception.InnerException.Message);
                            messageTips.text = rlt.Exception.InnerException.Message;
                            Timers.inst.Add(3f,1, (para)=> {
                                messageTips.text = "";
                            });
                            PlatformUtils.IsProviderSuccess = false;
                        }
                    }
                    else
                    {
                        // A faulted task returns to code entry. If ArService reports a login, the
                        // inner exception's message shows for three seconds; otherwise the panel
                        // hides and opens LoginTips on a further deferred tick.
                        PlatformUtils.TDAA_CUSTOM("激活_确认","激活失败");
                        ctrProvider.SetSelectedPage("GroupProviderNum");
                        DYQDebug.Log(rlt.Exception.InnerException.Message);
                        if (ArService.IsLogin())
                        {
                            messageTips.text = rlt.Exception.InnerException.Message;
                            Timers.inst.Add(3f,1, (para)=> {
                                messageTips.text = "";
                            });
                        }
                        else
                        {
                            Timers.inst.Add(0.001f,1, (para)=> {
                                messageTips.text = "";
                                Hide();
                                ToDownLoading(UIPanelType.LoginTips);
                            });
                        }
                        
                    }
                    
                });
                
            }, TaskScheduler.FromCurrentSynchronizationContext());
        });
        contentPane.GetChild("ButtonBackAtlas").onClick.Add(()=>{
            PlatformUtils.TDAA_CUSTOM("激活_错了","进入");
            ctrProvider.SetSelectedPage("GroupProviderTipsRepeat");
        });
        contentPane.GetChild("ButtonAtlasOK").onClick.Add(()=>{
            // The only place that marks activation as succeeded, run when the user dismisses the
            // success page.
            PlatformUtils.TDAA_CUSTOM("激活_确认","激活成功");
            PlatformUtils.IsProviderSuccess = true;
            ctrProvider.SetSelectedPage("GroupBigImage");
            providerNum.text = "";
            Hide();
        });
        contentPane.GetChild("ButtonYesTipsRepeat").onClick.Add(()=>{
            PlatformUtils.TDAA_CUSTOM("激活_错了","在来一次");
            ctrProvider.SetSelectedPage("GroupBigImage");
            providerNum.text = "";
            Hide();
        });
    }

    /// <summary>
    /// When ListAtlasPanel's GroupProvider is hidden, the name and image load from PlatformUtils;
    /// otherwise the name already in bigImageName is kept and only the tip texts are rebuilt.
    /// </summary>
    protected override void OnShown()
    {
        PlatformUtils.TDAA_PAGE_TrackPageBegin("ProviderPanel");
        DYQDebug.Log("进入牛B激活逻辑");
        if(!uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("GroupProvider").visible){
            LoadTexture();
        }else{
            tips1Tips.text = $"您将激活[color=#3478F7]【{bigImageName.text}】 [/color]\n[color=#762A41]请确认当前激活和您购买的图录为同一本。[/color]";
            tipsOK.text = $"成功激活[color=#762A41]【{bigImageName.text}】 [/color]";
        }
    }
    /// <summary>
    /// Clears both names and icons so the previous catalogue is not left on screen, and cancels the
    /// request that LoadTexture stored in bigImageicon.data.
    /// </summary>
    protected override void OnHide(){
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("ProviderPanel");
        bigImageName.text = bigImageNameTwo.text = string.Empty;
        bigImageiconTwo.icon = string.Empty;
        bigImageicon.icon = string.Empty;

        Request req = this.bigImageicon.data as Request;
        if (req != null)
        {
            req.Cancel();
        }
    }

    /// <summary>
    /// Both loaders share one NTexture. Each callback first checks that its request is still the
    /// one stored in bigImageicon.data, so a reply to an older, replaced request does not overwrite
    /// the image.
    /// </summary>
    private void LoadTexture(){
        bigImageName.text = bigImageNameTwo.text = PlatformUtils.IsAtlasImageName;
        tips1Tips.text = $"您将激活[color=#3478F7]【{bigImageName.text}】 [/color]\n[color=#762A41]请确认当前激活和您购买的图录为同一本。[/color]";
        tipsOK.text = $"成功激活[color=#762A41]【{bigImageName.text}】 [/color]";

        this.bigImageicon.texture = null;
        Texture2DRequest request = new Texture2DRequest(PlatformUtils.IsAtlasImage, null, "GET", false);
        this.bigImageicon.data = request;
        // The thumbnail URL is IsAtlasImage with ThumbWYE appended; the thumbnail is shown first.
        request.LoadThumbnail(PlatformUtils.IsAtlasImage+PlatformUtils.ThumbWYE, (Request req, Texture2D tex) => {
            if(this.bigImageicon.data == req){
                bigImageicon.texture = bigImageiconTwo.texture = new NTexture(tex);
                DYQDebug.Log("LoadThumbnail");
            }

        }, "GET").SetCallback((Request req, bool success, long code, string error) => {
            // The full texture from req.Data replaces the thumbnail only on success; on failure,
            // whatever was shown stays and the error is logged.
            if(this.bigImageicon.data == req){
                if(success){
                    bigImageicon.texture = bigImageiconTwo.texture = new NTexture(req.Data.Data as Texture2D);
                }
                DYQDebug.Log("LoadTexture:" + error);
            }
        });

        request.Send();
    }

    private void ButtonGetProviderNum(){
        Application.OpenURL("https://www.baidu.com");
    }
}
