/*
 * Raises the Android window brightness step by step while ArService.CameraDevice() is enabled, and
 * sets it back to -1, the system's own level, when the camera is off, the app loses focus or
 * pauses, or the component is disabled; it also keeps the text passed to
 * SaveImageToPhotosAlbumCallBack in imageCallbackMsg.
 */
using UnityEngine;

public class IOSScreenBrightnes : MonoBehaviour
{
    private float brightnessValue = 0.3f;

    private float startScreenBrightness ;
    [HideInInspector]
    public string imageCallbackMsg = "";

    bool isPaused = false;

    void Awake()
    {
      
    }

    void FixedUpdate()
    {

        if (ArService.CameraDevice().enabled)
        {
            // Lerp by deltaTime moves brightnessValue a small share of the way to 0.8 each step:
            // with a 0.02 s step, 0.3 becomes 0.31.
            brightnessValue = Mathf.Lerp(brightnessValue, 0.8f, Time.deltaTime);
            this.SetApplicationBrightnessTo( brightnessValue);
            if (isPaused)
            {
                this.SetApplicationBrightnessTo(-1);
            }
            else
            {
                this.SetApplicationBrightnessTo( brightnessValue);
            }
          
        }
        else 
        {
          this.SetApplicationBrightnessTo(-1);
        }
    }


    void SetApplicationBrightnessTo(float Brightness)
    {
        AndroidJavaObject Activity = null;
        Activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        // Window attributes are changed on the Android UI thread through runOnUiThread, and
        // setAttributes has to be called again for the edited screenBrightness to take effect.
        Activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject LP = null;
            AndroidJavaObject Window = Activity.Call<AndroidJavaObject>("getWindow");
            LP = Window.Call<AndroidJavaObject>("getAttributes");
            LP.Set("screenBrightness", Brightness);
            Window.Call("setAttributes", LP);
        }));
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        isPaused = !hasFocus;
    }


    private void OnApplicationPause(bool pauseStatus)
    {
          isPaused = pauseStatus;
    }

    private void OnDisable()
    {
       
        this.SetApplicationBrightnessTo(-1);

    }
    private void SaveImageToPhotosAlbumCallBack(string msg) {
       
        Debug.Log("msg1:"+ msg);
        imageCallbackMsg = msg;
    }
}
