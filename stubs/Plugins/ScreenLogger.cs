// Stand-in of the AClockworkBerry on-screen log: while ShowLog is on, log lines are kept for the host's screen dump.
using System.Collections.Generic;
using UnityEngine;

namespace AClockworkBerry
{
    public class ScreenLogger : MonoBehaviour
    {
        private const int MaxLines = 20;
        private static ScreenLogger instance;
        private bool showLog;

        // Host: the last log lines shown on screen (lock it while reading).
        public static readonly List<string> Lines = new List<string>();

        static ScreenLogger()
        {
            Application.logMessageReceived += OnLog;
            PlayerLoop.OnReset += () => { lock (Lines) Lines.Clear(); };
        }

        public static ScreenLogger Instance
        {
            get
            {
                if (instance == null)
                {
                    var owner = new GameObject("ScreenLogger");
                    DontDestroyOnLoad(owner);
                    instance = owner.AddComponent<ScreenLogger>();
                }
                return instance;
            }
        }

        public bool ShowLog
        {
            get { return showLog; }
            set
            {
                showLog = value;
                if (!value)
                {
                    lock (Lines) Lines.Clear();
                }
            }
        }

        private static void OnLog(string condition, string stackTrace, LogType type)
        {
            var logger = instance;
            if (logger == null || !logger.showLog)
            {
                return;
            }
            lock (Lines)
            {
                Lines.Add(condition);
                if (Lines.Count > MaxLines)
                {
                    Lines.RemoveAt(0);
                }
            }
        }
    }
}
