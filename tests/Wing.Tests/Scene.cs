// Test helper: starts WingPlayer's scene on a fresh data folder and drives it as a user would.
using System;
using System.IO;
using FairyGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wing.Tests
{
    public static class Scene
    {
        // No update dialog: the app is newer than the back end's latest version.
        public const string NoUpdate = "UNITY_APP_VERSION=9.9.9";

        public static ArServer.Store Store => WingScene.Server.Store;

        /// <summary>
        /// A new start of the app (or of a demo scene) with an empty data folder; settings are the
        /// environment variables of DESIGN 2, given as "NAME=value".
        /// </summary>
        public static void Start(string scene = "app", params string[] settings)
        {
            foreach (var name in new[] { "UNITY_OFFLINE", "UNITY_APP_VERSION" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            foreach (var setting in settings)
            {
                var pair = setting.Split('=', 2);
                Environment.SetEnvironmentVariable(pair[0], pair[1]);
            }
            var data = Path.Combine(Path.GetTempPath(), "wing-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
            PlayerLoop.Pace = false;
            WingScene.Setup(scene);
        }

        public static void Until(Func<bool> condition, float seconds = 20)
        {
            Assert.True(PlayerLoop.RunUntil(condition, seconds), "timed out; screen:\n" + UIHost.Dump());
        }

        /// <summary>
        /// Waits until the path is on the screen, then taps it.
        /// </summary>
        public static void Click(string path)
        {
            Until(() => UIHost.Find(path) != null);
            WingScene.Execute("click " + path, TextWriter.Null);
        }

        public static void Type(string path, string text)
        {
            Until(() => UIHost.Find(path) != null);
            WingScene.Execute("type " + path + " " + text, TextWriter.Null);
        }

        // The sign-in panel is showing: phone, the SMS code the server sent, consent, log in.
        public static void LogIn(string phone)
        {
            var codes = Store.SmsCodes;
            codes.TryRemove(phone, out _);
            Type("LoginPanel/PhoneNumber", phone);
            Click("LoginPanel/BtnCaptcha");
            Until(() => codes.ContainsKey(phone));
            Type("LoginPanel/Captcha", codes[phone]);
            if (!((GButton)Find("LoginPanel/ButtonCheck")).selected)
            {
                Click("LoginPanel/ButtonCheck");
            }
            Click("LoginPanel/BtnLogin");
            Until(() => Find("LoginPanel") == null);
        }

        public static GObject Find(string path) => UIHost.Find(path);

        public static string Text(string path) => UIHost.Find(path)?.text;

        public static bool Visible(string path) => Find(path)?.visible == true;

        public static bool Shows(string text) => UIHost.Dump().Contains(text);
    }
}
