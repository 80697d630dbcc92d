using System;
using FairyGUI;
using UnityEngine;

public class ListAtlasGLoader: GLoader
{
    protected override void LoadExternal()
    {
        if (url.StartsWith(Application.persistentDataPath))
        {
            IconManagerHttp.inst.LoadIcon("file:///" + url,
                new LoadCompleteCallbackHttp(OnLoadSuccess),
                new LoadErrorCallbackHttp(OnLoadFail));
        }
        else
        {
            IconManagerHttp.inst.LoadIcon(url,
                new LoadCompleteCallbackHttp(OnLoadSuccess),
                new LoadErrorCallbackHttp(OnLoadFail));
        }
    }

    /// <summary>
    /// Downloads the url synchronously into a new Texture2D and hands it to the loader.
    /// PlatformUtils.Downloading is set around the download.
    /// </summary>
    void ClientHttp(string url)
    {
        PlatformUtils.Downloading = true;
        HttpTexture.HttpTexture httpTexture = new HttpTexture.HttpTexture();
        
        byte[] bytes = httpTexture.GetBytes(url);
        Texture2D textureImage = new Texture2D(0, 0);
        UnityEngine.ImageConversion.LoadImage(textureImage, bytes);
        textureImage.Apply();
        if (textureImage!= null)
        {
            onExternalLoadSuccess(new NTexture(textureImage));
        }
        else
        {
            onExternalLoadFailed();
        }

        textureImage = null;
        PlatformUtils.Downloading = false;
    }

    /// <summary>
    /// Only this loader's reference is released by decrementing refCount. The texture is not
    /// disposed here.
    /// </summary>
    protected override void FreeExternal(NTexture texture)
    {
        texture.refCount--;
    }
    private void OnLoadSuccess(NTexture texture)
    {
        // A result that arrives after the url has been cleared is dropped, so a stale texture is
        // not shown.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        onExternalLoadSuccess(texture);
    }

    private void OnLoadFail(string error)
    {
        onExternalLoadFailed();
        DYQDebug.Log("load " + url + " failed: " + error);
        // Besides notifying the loader, a failure sets a shared PlatformUtils flag.
        PlatformUtils.IsOnLoadFail = true;
    }
}
