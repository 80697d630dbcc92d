// Stand-in of the native save-to-album plug-in: the album is persistentDataPath/<album>/, the native result goes to "3D".
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    private const string Saved = "图片保存到相册成功!";
    private const string Failed = "图片保存到相册失败!";

    public static event Action ImageFinishedSaving;

    public static IEnumerator SaveTexture(Texture2D texture, string fileName, string albumName, bool callback)
    {
        string result;
        try
        {
            var folder = Path.Combine(Application.persistentDataPath, Safe(albumName));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Safe(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            Debug.Log("[ScreenshotManager] saved " + path);
            result = Saved;
        }
        catch (Exception e)
        {
            Debug.LogWarning("[ScreenshotManager] " + e.Message);
            result = Failed;
        }
        yield return null; // the native answer arrives on a later frame
        if (callback)
        {
            var target = GameObject.Find("3D");
            if (target != null)
            {
                target.SendMessage("SaveImageToPhotosAlbumCallBack", result);
            }
        }
        ImageFinishedSaving?.Invoke();
    }

    private static string Safe(string name)
    {
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            name = name.Replace(c, '_');
        }
        return name;
    }
}
