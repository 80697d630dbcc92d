/*
 * WingPlayer plays Unity's part: it reads the settings, starts the AR back end's stand-in when
 * WING_API is unset, builds the scene objects the app finds by name, runs the frame loop and
 * takes commands from standard input.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using AClockworkBerry;
using ArServer;
using BrileVel;
using easyar;
using FairyGUI;
using ImageTracking_CloudRecognition;
using ImageTrackingVideo;
using UnityEngine;

public static class WingScene
{
    public static ServerHost Server;

    /// <summary>
    /// Where the in-process back end wrote each card's recognition image.
    /// </summary>
    public static string CardsDir;

    /// <summary>
    /// Builds the scene of the app ("app"), of the web-cache demo ("cache") or of its test ("cachetest").
    /// </summary>
    public static void Setup(string scene = "app")
    {
        PlayerLoop.Reset();
        UIHost.ExtraLines = () => { lock (ScreenLogger.Lines) return ScreenLogger.Lines.ToArray(); };
        var api = Environment.GetEnvironmentVariable("WING_API");
        if (string.IsNullOrEmpty(api))
        {
            Server ??= ServerHost.Start(cardsDir: CardsDir = Path.Combine(Application.persistentDataPath, "cards"));
            api = Server.BaseUrl;
        }
        Constants.API_BASE_URL = api.TrimEnd('/');
        // What a new process of the app starts from: no scan state, the client of the saved member.
        Configuration.Current = new Configuration();
        PlatformUtils.ModelName = string.Empty;
        ArApiProvider.ResetLogin(null);
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOSTS")))
        {
            var host = new Uri(Constants.API_BASE_URL).Authority;
            Environment.SetEnvironmentVariable("UNITY_HOSTS",
                $"unsplash.com={host},images.unsplash.com={host},assetstorev1-prd-cdn.unity3d.com={host}");
        }
        if (scene == "cache")
        {
            var feed = Panel("Main", "app", "Main").AddComponent<PullToRefreshMainuWebCache>();
            feed.thumbnai = Panel("Thumbnail", "app", "Thumbnail").AddComponent<Thumbnail>();
            return;
        }
        if (scene == "cachetest")
        {
            new GameObject("test").AddComponent<test>();
            return;
        }
        var root = new GameObject("3D");
        var overlay = new GameObject("OverlayPosition");
        overlay.transform.SetParent(root.transform);
        var easyAr = new GameObject("EasyAR");
        easyAr.transform.SetParent(root.transform);
        new GameObject("VideoCameraDevice").AddComponent<VideoCameraDevice>().transform.SetParent(easyAr.transform);
        // The AR camera, 2 units back from the card it looks at.
        easyAr.AddComponent<Camera>();
        easyAr.transform.localPosition = new Vector3(0, 0, -2);
        var showCamera = new GameObject("ShowCamera");
        showCamera.transform.SetParent(root.transform);
        showCamera.AddComponent<Camera>();
        showCamera.AddComponent<VRShowModelBundle>();
        root.AddComponent<FollowCameraController>().OverlayPosition = new[] { overlay };
        root.AddComponent<IOSScreenBrightnes>();
        root.AddComponent<ImageCloudRecognizerController>();
        _ = Stage.inst;
        GameObject.Find("Stage Camera").AddComponent<ScreenShotImgGloader>();
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    static GameObject Panel(string name, string package, string component)
    {
        var panel = new GameObject(name).AddComponent<UIPanel>();
        panel.packageName = package;
        panel.componentName = component;
        return panel.gameObject;
    }

    /// <summary>
    /// Runs one command line; false for quit.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        switch (parts[0])
        {
            case "quit":
                return false;
            case "click":
                UIHost.Click(Require(parts, 2));
                break;
            case "type":
                UIHost.Type(Require(parts, 3), parts[2]);
                break;
            case "pull":
                UIHost.Pull(Require(parts, 3) as GList ?? throw new ArgumentException("not a list: " + parts[1]), parts[2] != "up");
                break;
            case "press":
                UIHost.Press(Require(parts, 3), float.Parse(parts[2]));
                break;
            case "slider":
                var slider = Require(parts, 3) as GSlider ?? throw new ArgumentException("not a slider: " + parts[1]);
                slider.value = double.Parse(parts[2]);
                slider.onChanged.Call();
                break;
            case "drag":
                Drag(float.Parse(parts[1]), float.Parse(parts[2]));
                break;
            case "pinch":
                Pinch(float.Parse(parts[1]), float.Parse(parts[2]));
                break;
            case "doubletap":
                DoubleTap();
                break;
            case "scene":
                PrintScene(GameObject.Find("3D")?.transform, output, "");
                return true;
            case "camera":
                VideoCameraDevice.ImageInFront = parts.Length < 2 || parts[1] == "none" ? null : Path.GetFullPath(parts[1]);
                break;
            case "wait":
                PlayerLoop.Run(parts.Length > 1 ? float.Parse(parts[1]) : 1f);
                return true;
            case "screen":
                output.WriteLine(UIHost.Dump());
                return true;
            default:
                output.WriteLine("commands: click <path> | type <path> <text> | pull <list> down|up | press <path> <seconds> | slider <path> <value> | " +
                    "drag <dx> <dy> | pinch <from> <to> | doubletap | camera <png>|none | wait <seconds> | screen | scene | quit");
                return true;
        }
        PlayerLoop.Run(0.2f);
        return true;
    }

    // One finger on the 3-D view. On this host that is the mouse path: button 0 held, the Mouse X/Y axes giving each
    // frame's move, which varies from frame to frame as a finger's does.
    static void Drag(float dx, float dy)
    {
        int frames = Math.Max(2, (int)(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 10));
        Input.MouseButtons[0] = true;
        for (int i = 0; i < frames; i++)
        {
            float wobble = i % 2 == 0 ? 1.2f : 0.8f;
            Input.Axes["Mouse X"] = dx / frames * wobble;
            Input.Axes["Mouse Y"] = dy / frames * wobble;
            PlayerLoop.Frame();
        }
        Input.MouseButtons[0] = false;
        Input.Axes.Clear();
    }

    // Two fingers: the first rests at the screen's centre, the second lands <from> pixels to its right (Began), moves
    // a few pixels a frame until it is <to> pixels away, then both lift.
    static void Pinch(float from, float to)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var first = new Touch { position = centre, phase = TouchPhase.Stationary };
        var second = new Touch { position = new Vector2(centre.x + from, centre.y), phase = TouchPhase.Began };
        int frames = Math.Max(1, (int)Math.Ceiling(Math.Abs(to - from) / 5));
        Input.touches = new[] { first, second };
        PlayerLoop.Frame();
        for (int i = 1; i <= frames; i++)
        {
            var at = new Vector2(centre.x + from + (to - from) * i / frames, centre.y);
            second = new Touch { position = at, deltaPosition = at - second.position, phase = TouchPhase.Moved };
            Input.touches = new[] { first, second };
            PlayerLoop.Frame();
        }
        first.phase = TouchPhase.Ended;
        Input.touches = new[] { first, new Touch { position = second.position, phase = TouchPhase.Ended } };
        PlayerLoop.Frame();
        Input.touches = new Touch[0];
    }

    // Two taps on the 3-D view: each a frame with button 0 pressed, then a frame with it up.
    static void DoubleTap()
    {
        for (int tap = 0; tap < 2; tap++)
        {
            Input.MouseButtonsDown[0] = Input.MouseButtons[0] = true;
            PlayerLoop.Frame();
            Input.MouseButtonsDown[0] = Input.MouseButtons[0] = false;
            PlayerLoop.Frame();
        }
    }

    // The objects under 3D top-down: name, active, local position, rotation (Euler) and scale, and what plays.
    static void PrintScene(Transform t, TextWriter output, string indent)
    {
        if (t == null)
        {
            return;
        }
        var line = $"{indent}{t.name} {(t.gameObject.activeInHierarchy ? "active" : "inactive")} position {t.localPosition} rotation {t.localEulerAngles} scale {t.localScale}";
        var audio = t.GetComponent<AudioSource>();
        if (audio != null && audio.isPlaying)
        {
            line += " audio " + audio.clip.name;
        }
        var video = t.GetComponent<VideoPlayerAgent>();
        if (video != null && video.isActiveAndEnabled && Configuration.Current.VideoPlayerAgentFound)
        {
            line += " video " + video.VideoInPath;
        }
        output.WriteLine(line);
        foreach (Transform child in t)
        {
            PrintScene(child, output, indent + "  ");
        }
    }

    static GObject Require(string[] parts, int count)
    {
        var target = parts.Length >= count ? UIHost.Find(parts[1]) : null;
        if (target == null)
        {
            throw new ArgumentException("not on the screen: " + (parts.Length > 1 ? parts[1] : ""));
        }
        return target;
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        var scene = args.Length > 1 && args[0] == "--scene" ? args[1] : "app";
        WingScene.Setup(scene);
        PlayerLoop.Pace = true;
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            if (!lines.TryTake(out var command))
            {
                PlayerLoop.Frame();
                continue;
            }
            try
            {
                if (!WingScene.Execute(command, Console.Out))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        WingScene.Server?.Dispose();
        return 0;
    }
}
