/*
 * Starts the app once. The persistent object registers itself as the static Instance, turns off
 * logging and the camera, loads the shared FairyGUI packages and extensions, and then builds every
 * screen through UIManager.
 */
using Potato.Ar.Api.Sdk.Models;
using UnityEngine;
using UnityEngine.UI;
using FairyGUI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; set; }

    //用于清空本地保存的所有记录
    public bool DeleteAllKey = false;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        //初始化软件
        DYQDebug.EnableLog = false;
        ArService.CameraDevice().enabled = false;
        if (currentUIManager == null)
        {
            currentUIManager = new UIManager();
            // Packages and extensions are registered before MainUIManager builds the panels and
            // before the click sound is looked up by its URL.
            UIPackage.AddPackage("UI/PublicPackage");
            UIPackage.AddPackage("UI/Panel_NoNetwork");
            UIPackage.AddPackage("UI/Panel_UpdateTips");
            UIPackage.AddPackage("UI/Panel_ProviderTips");
            UIObjectFactory.SetLoaderExtension(typeof(ListAtlasGLoader));
            UIObjectFactory.SetPackageItemExtension("ui://PublicPackage/Header", typeof(ScrollPaneHeader));
            UIConfig.buttonSound = (NAudioClip)UIPackage.GetItemAssetByURL("ui://PublicPackage/Effect_Tick");
            currentUIManager.MainUIManager();
        }
        if (DeleteAllKey)
        {
            // Wipes every saved preference; this runs after the interface has been built.
            PlayerPrefs.DeleteAll();
        }
    }
    private UIManager currentUIManager;

    private void Start()
    {

    }

    private void OnDestroy()
    {
        // Ends the analytics session when this object is destroyed.
        TalkingDataPlugin.SessionStoped();
    }
}
