// Stand-in of the Unity engine (audio, animation, camera, rendering holders, keys, Android bridge, event-system and empty namespaces), written from the project's callers.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum AudioType { MPEG }

    public enum KeyCode { None, Backspace, Return, Escape }

    public class AudioClip : Object
    {
        public bool UnloadAudioData() => true;
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    // Plain state holders: nothing is heard or drawn.
    public class AudioSource : Behaviour
    {
        private bool playing;

        [field: SerializeField] public AudioClip clip { get; set; }
        public bool isPlaying => playing && clip != null && isActiveAndEnabled;

        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void CrossFade(string animation) { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float depth { get; set; }

        // The scene's first active camera, leaving out FairyGUI's UI camera ("Stage Camera").
        public static Camera main => PlayerLoop.Objects.Where(o => o && o.activeInHierarchy && o.name != "Stage Camera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material material_;

        public Material material { get => material_ ??= new Material(); set => material_ = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh mesh_;

        public Mesh mesh { get => mesh_ ??= new Mesh(); set => mesh_ = value; }
    }

    public delegate void AndroidJavaRunnable();

    // The host is not Android: calls do nothing and return defaults (a blank Java object where one is asked for).
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T GetStatic<T>(string fieldName) => Default<T>();
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Default<T>();
        public void Set<T>(string fieldName, T val) { }
        public void Dispose() { }

        private static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    // Only so that `using UnityEngine.UI;` compiles; nothing from it is used.
    public static class UnityUiStandIn { }
}

namespace UnityEngine.SceneManagement
{
    // Only so that `using UnityEngine.SceneManagement;` compiles; nothing from it is used.
    public static class SceneManagementStandIn { }
}
