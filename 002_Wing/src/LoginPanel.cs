/*
 * Drives the phone-and-code sign-in screen. OnInitPanel looks up the child widgets once and wires
 * every button, and the handlers share these fields and the loginTips label, whose status messages
 * clear themselves after three seconds. Requesting a code sends an SMS request and then locks the
 * code button for a sixty-second countdown. Logging in needs an 11-character number, a code of at
 * least four characters and a ticked consent box. Both network replies are handled on FairyGUI's
 * timer before any widget changes, and a failure with no network opens the offline panel instead
 * of showing an error. OnShown and OnHide bracket the page-visit analytics and show the privacy
 * notice again each time.
 */
using FairyGUI;
using System;
using UnityEngine;
using System.Threading.Tasks;

public class LoginPanel : BasePanel
{

    GTextInput iphoneNumber;

    GTextInput captcha;

    GTextField loginTips;

    GButton btnCaptcha;

    GButton btnLogin;

    public LoginPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {

    }

    GButton anidBtnLogin;
    Transition checkAnimation;
    GButton btnCheck;
    GGroup GroupPrivacyTips;
    /// <summary>
    /// Must run before any handler or OnShown, since they use the fields set here. Widgets are
    /// found by their child names in the UI package, so renaming a child there breaks this lookup.
    /// </summary>
    protected override void OnInitPanel()
    {
        btnLogin = contentPane.GetChild("BtnLogin").asButton;
        checkAnimation = contentPane.GetTransition("CheckAnimation");
        btnCheck = contentPane.GetChild("ButtonCheck").asButton;
        GroupPrivacyTips = contentPane.GetChild("GroupPrivacyTips").asGroup;
        contentPane.GetChild("ButtonYes").onClick.Add(delegate ()
        {
            GroupPrivacyTips.visible = false;
        });
        contentPane.GetChild("ButtonClose").onClick.Add(delegate ()
        {
            GroupPrivacyTips.visible = false;
        });
        contentPane.GetChild("ButtonTips").onClick.Add(delegate ()
        {
            Application.OpenURL("https://url.ralrofen.com/q1");
        });
        iphoneNumber = contentPane.GetChild("PhoneNumber").asTextInput;
        captcha = contentPane.GetChild("Captcha").asTextInput;
        loginTips = contentPane.GetChild("LoginTips").asTextField;
        btnCaptcha = contentPane.GetChild("BtnCaptcha").asButton;
        //清空
        iphoneNumber.onFocusIn.Add(delegate ()
        {
            // Focusing clears the field so the preset prompt text does not become part of the
            // input; anything already typed is cleared as well.
            iphoneNumber.text = "";
        });

        captcha.onFocusIn.Add(delegate ()
        {
            captcha.text = loginTips.text = "";
        });
        //获取验证码
        contentPane.GetChild("BtnCaptcha").onClick.Add(delegate ()
        {
            // Only the untouched prompt text is rejected here; an empty or short number is still
            // sent to the server.
            if (iphoneNumber.text == "手机号")
            {
                loginTips.text = "请输入手机号";
                Timers.inst.Add(3f, 1, (object param3) =>
                {
                    loginTips.text = "";
                });
                return;
            }
            loginTips.text = "正在发送";
            // Disabled at once so repeated taps cannot send several requests while the first is
            // pending; every failure path below re-enables it.
            btnCaptcha.enabled = false;
            // The continuation runs on the main thread's synchronization context; the result is
            // then handed to a one-shot FairyGUI timer and processed in a frame update.
            ArApiProvider.Instance.App.SendLoginSmsAsync(iphoneNumber.text).ContinueWith(x => Timers.inst.Add(0.001f, 1, param =>
            {
                if (x.Exception == null)
                {
                    // The success message and the countdown start one second after the reply
                    // arrives.
                    Timers.inst.Add(1f, 1, (object param1) => {
                        loginTips.text = "发送成功";
                        Timers.inst.Add(3f, 1, (object param3) =>
                        {
                            loginTips.text = "";
                        });
                        btnCaptcha.enabled = false;
                        //获取验证码60秒倒计时
                        contentPane.GetChild("BtnCaptcha").text = "60秒";
                        int countdown = 60;
                        // Fires 60 times, one second apart. The pre-decrement makes the first tick
                        // show 59 and the sixtieth reach 0, which re-enables the button and shows
                        // the retry caption.
                        Timers.inst.Add(1f, 60, (object param2) =>
                        {
                            btnCaptcha.enabled = false;
                            contentPane.GetChild("BtnCaptcha").text = --countdown + "秒";
                            if (countdown == 0)
                            {
                                btnCaptcha.enabled = true;
                                contentPane.GetChild("BtnCaptcha").text = "重新获取";
                            }
                        });
                    });

                }
                else
                {
                    // With no connection the offline panel replaces the error text, and the button
                    // is re-enabled in the same deferred step.
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
                        {
                            NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                            noNetworkPanel.Show();
                            btnCaptcha.enabled = true;
                        });
                        return;
                    }
                    Debug.Log(x.Exception.InnerException.Message);
                    loginTips.text = "[color=#FF9900]短信验证码发送失败，请稍后重试！[/color]";
                    Timers.inst.Add(3f, 1, (object param3) =>
                    {
                        loginTips.text = "";
                    });
                    btnCaptcha.enabled = true;
                }
            }), TaskScheduler.FromCurrentSynchronizationContext());
        });

        //登陆
        btnLogin.onClick.Add(delegate ()
        {
            Debug.Log(btnCheck.selected);
            // Either prompt value means no code has been typed.
            if (captcha.text == "验证码" || captcha.text == "请输入验证码")
            {
                loginTips.text = "请输入手机号！获取验证码";
                Timers.inst.Add(3f, 1, (object param3) =>
                {
                    loginTips.text = "";
                });
                return;
            }
            // Lengths are exact: an 11-character number with a 4-character code passes, while a
            // 10-character number falls through to the prompt in the else branch. The characters
            // are not checked to be digits.
            if (iphoneNumber.text.Length == 11 && captcha.text.Length >= 4)
            {
                if (!btnCheck.selected)
                {
                    // If the consent box is not ticked, the animation draws attention to it and no
                    // request is made.
                    checkAnimation.Play();
                }
                else
                {
                    DYQDebug.Log("复选框");
                    ArApiProvider.Instance.Account.LoginAsync(iphoneNumber.text, captcha.text).ContinueWith(x => Timers.inst.Add(0.001f, 1, param =>
                    {
                        if (x.Exception == null)
                        {
                            Debug.Log(x.Result.member.phone + "成功登陆");
                            ArApiProvider.Reset(x.Result);
                            // The fields are cleared and the panel hidden only when the reset
                            // session reports a login; otherwise the screen stays as it is and
                            // shows no message.
                            if (ArService.IsLogin())
                            {
                                iphoneNumber.text = "";
                                captcha.text = "";
                                loginTips.text = "";
                                // Hides through the shared dictionary entry, which is the
                                // LoginPanel instance that UIManager registered.
                                uiManager.UIPanelDict[UIPanelType.LoginPanel].Hide();
                            }

                        }
                        else
                        {
                            if (!PlatformUtils.GetNetworkState())
                            {
                                Timers.inst.Add(0.001f, 1, (param) =>
                                {
                                    NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                                    noNetworkPanel.Show();
                                });
                                return;
                            }
                            // Any other failure is reported as a wrong code, whatever the server's
                            // reason was.
                            loginTips.text = "[color=#FF3300]验证码错误，请重新输入[/color]";
                            Timers.inst.Add(3f, 1, (object param3) =>
                            {
                                loginTips.text = "";
                            });
                        }
                    }), TaskScheduler.FromCurrentSynchronizationContext());

                }

            }
            else
            {
                loginTips.text = "请输入手机号！获取验证码";
                Timers.inst.Add(3f, 1, (object param3) =>
                {
                    loginTips.text = "";
                });
            }
        });
        contentPane.GetChild("ButtonPrivacyTips").onClick.Add(delegate ()
        {
            Application.OpenURL("https://url.ralrofen.com/q1");
        });

        contentPane.GetChild("ButtonSkip").onClick.Add(delegate ()
        {
            Hide();
        });


    }
    protected override void OnShown()
    {
        base.OnShown();
        PlatformUtils.TDAA_PAGE_TrackPageBegin("登录页");
        // The privacy notice reappears every time the panel is shown, not only the first time.
        GroupPrivacyTips.visible = true;
    }
    protected override void OnHide()
    {
        base.OnHide();
        // Uses the same page name as OnShown so the analytics visit is closed.
        PlatformUtils.TDAA_PAGE_TrackPageEnd("登录页");
    }

}
