// Stand-in of EasyAR's Unity camera component, camera device and cloud recogniser: the camera sees the image file the host holds in front of it.
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace easyar
{
    public class VideoCameraDevice : MonoBehaviour
    {
        public enum CameraDeviceOpenMethod { DeviceIndex }

        // Host: path of the PNG held in front of the camera, or null.
        public static string ImageInFront;

        public CameraDeviceOpenMethod CameraOpenMethod;
        public int CameraIndex;

        public CameraDevice Device { get; private set; }

        static VideoCameraDevice()
        {
            PlayerLoop.OnReset += () => ImageInFront = null;
        }

        void Awake()
        {
            Open();
        }

        public void Open()
        {
            Device = new CameraDevice(CameraIndex);
        }

        public void Close()
        {
            Device = null;
        }

        // Host: PNG bytes of what the camera sees now; null when closed, disabled or nothing in front.
        public byte[] CurrentFrame()
        {
            var path = ImageInFront;
            if (!this || !isActiveAndEnabled || Device == null || path == null || !File.Exists(path))
            {
                return null;
            }
            return File.ReadAllBytes(path);
        }
    }

    public partial class CameraDevice
    {
        private readonly int deviceIndex;

        // Host: whether the torch is on.
        public bool FlashTorchMode { get; private set; }

        internal CameraDevice(int deviceIndex) : base(IntPtr.Zero, null, null)
        {
            this.deviceIndex = deviceIndex;
        }

        public static int cameraCount()
        {
            return 2;
        }

        public int index()
        {
            return deviceIndex;
        }

        public void setFlashTorchMode(bool on)
        {
            FlashTorchMode = on;
        }
    }

    public partial class CloudRecognizer
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private readonly string serverAddress;

        public CloudRecognizer(string serverAddress) : base(IntPtr.Zero, null, null)
        {
            this.serverAddress = (serverAddress ?? "").TrimEnd('/');
        }

        // Card number of the matched target, or null (also when the server cannot be reached).
        public async Task<string> Resolve(byte[] png)
        {
            if (png == null)
            {
                return null;
            }
            try
            {
                var body = new ByteArrayContent(png);
                body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
                using var response = await Http.PostAsync(serverAddress + "/api/cloud/recognize", body).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                return json.RootElement.TryGetProperty("target", out var target) && target.ValueKind == JsonValueKind.String ? target.GetString() : null;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
            {
                Debug.LogWarning("CloudRecognizer: " + e.Message);
                return null;
            }
        }
    }
}
