// Stand-in of the Unity engine (the player loop the host drives, time, coroutines and their yield instructions), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed 1/60 second here, and Time.time grows by that much in each Frame
        /// whatever real time passed; in Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => PlayerLoop.DeltaTime;
        public static float time { get; internal set; }
        internal static int frameCount { get; set; }
        public static float realtimeSinceStartup => (float)PlayerLoop.Clock.Elapsed.TotalSeconds;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unity's WaitUntil is a CustomYieldInstruction that coroutines enumerate; this one is a plain
    /// class holding the predicate, which Routine.Ready recognises by type.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> Predicate;
        public WaitUntil(Func<bool> predicate) { Predicate = predicate; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// progress is only 0 or 1 in this stub, where Unity reports values in between while the
        /// operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
    }

    // The host's side of the engine: it runs the frames on its own thread (the "main thread").
    public static class PlayerLoop
    {
        internal const float DeltaTime = 1f / 60f;
        private const float FixedStep = 0.02f;

        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> Routines = new List<Routine>();
        private static readonly List<(MonoBehaviour Owner, MethodInfo Method, float Due, int Frame)> Invokes = new List<(MonoBehaviour, MethodInfo, float, int)>();
        private static readonly List<Action> Updates = new List<Action>();
        private static readonly List<Object> PendingDestroys = new List<Object>();
        private static ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        private static float fixedTime;
        private static bool inFrame, endOfFrame;
        private static double nextFrameAt;

        public static bool Pace { get; set; }
        public static event Action OnReset;

        // Unity's synchronization context of the main thread: what is posted to it runs in the next frame.
        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => PlayerLoop.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }

        private static readonly MainThreadContext Context = new MainThreadContext();

        // The thread that runs the frames is the main thread and gets its synchronization context.
        private static void OnMainThread()
        {
            if (SynchronizationContext.Current != Context) SynchronizationContext.SetSynchronizationContext(Context);
        }

        public static void Post(Action action) => posts.Enqueue(action);
        public static void AddUpdate(Action cb) => Updates.Add(cb);

        public static void Frame()
        {
            if (Pace)
            {
                double wait = nextFrameAt - Clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                nextFrameAt = Math.Max(nextFrameAt + DeltaTime, Clock.Elapsed.TotalSeconds - DeltaTime);
            }
            OnMainThread();
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.time += DeltaTime;
                var queue = posts;
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var post); n--) Guard(post);
                for (int i = 0; i < Behaviours.Count; i++)
                {
                    var b = Behaviours[i];
                    if (!b.started && b.awoken && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        b.Message("Start");
                    }
                }
                for (; fixedTime + FixedStep <= Time.time + 1e-5f; fixedTime += FixedStep) Broadcast("FixedUpdate");
                // Frame broadcasts FixedUpdate and Update but never LateUpdate, which Unity calls
                // on enabled behaviours every frame after Update.
                Broadcast("Update");
                foreach (var cb in Updates.ToArray()) Guard(cb);
                foreach (var r in Routines.ToArray())
                    if (r.Ready(false)) r.Step();
                foreach (var inv in Invokes.ToArray())
                    if (inv.Due <= Time.time + 1e-5f && inv.Frame < Time.frameCount)
                    {
                        Invokes.Remove(inv);
                        if (inv.Owner) Guard(() => inv.Method.Invoke(inv.Owner, null));
                    }
                endOfFrame = true;
                foreach (var r in Routines.ToArray())
                    if (r.Ready(true)) r.Step();
                foreach (var obj in PendingDestroys.ToArray()) Guard(obj.DestroyNow);
                PendingDestroys.Clear();
            }
            finally
            {
                inFrame = endOfFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            var end = Time.time + seconds - 1e-4f;
            while (Time.time < end) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxRealSeconds = 10)
        {
            var until = Clock.Elapsed.TotalSeconds + maxRealSeconds;
            while (!condition())
            {
                if (Clock.Elapsed.TotalSeconds > until) return false;
                Frame();
                if (!Pace) Thread.Sleep(1);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
                if (go && go.transform.parent == null) Guard(go.DestroyNow);
            Objects.Clear();
            Behaviours.Clear();
            Routines.Clear();
            Invokes.Clear();
            Updates.Clear();
            PendingDestroys.Clear();
            posts = new ConcurrentQueue<Action>();
            lock (Application.OpenedUrls) Application.OpenedUrls.Clear();
            Input.touches = new Touch[0];
            Array.Clear(Input.MouseButtons);
            Array.Clear(Input.MouseButtonsDown);
            Input.Axes.Clear();
            Time.time = fixedTime = 0f;
            Time.frameCount = 0;
            OnMainThread();
            OnReset?.Invoke();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        private static void Broadcast(string message)
        {
            for (int i = 0; i < Behaviours.Count; i++)
            {
                var b = Behaviours[i];
                if (b.started && b.isActiveAndEnabled) b.Message(message);
            }
        }

        internal static void DeferDestroy(Object obj)
        {
            if (!PendingDestroys.Contains(obj)) PendingDestroys.Add(obj);
        }

        internal static void AddInvoke(MonoBehaviour owner, MethodInfo method, float delay) => Invokes.Add((owner, method, Time.time + delay, inFrame ? Time.frameCount : Time.frameCount - 1));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { Owner = owner };
            r.Stack.Push(routine);
            Routines.Add(r);
            r.Step();
            return r.Handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var r in Routines.Where(r => r.Owner == owner).ToArray()) r.Finish();
        }

        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public readonly Coroutine Handle = new Coroutine();
            private object waitFor;
            private int readyFrame;
            private float until;

            public bool Ready(bool atEndOfFrame)
            {
                if (Handle.done) return false;
                if (!Owner || !Owner.gameObject.activeInHierarchy) { Finish(); return false; }
                if (waitFor is WaitForEndOfFrame) return atEndOfFrame && Time.frameCount >= readyFrame;
                if (atEndOfFrame || Time.frameCount < readyFrame) return false;
                switch (waitFor)
                {
                    case WaitForSeconds _: return Time.time >= until - 1e-5f;
                    case WaitUntil w: return w.Predicate();
                    case AsyncOperation op: return op.isDone;
                    case Coroutine c: return c.done;
                    default: return true;
                }
            }

            public void Step()
            {
                while (Stack.Count > 0)
                {
                    var top = Stack.Peek();
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish();
                        return;
                    }
                    if (!more) { Stack.Pop(); continue; }
                    waitFor = top.Current;
                    if (waitFor is IEnumerator nested) { Stack.Push(nested); continue; }
                    readyFrame = waitFor is WaitForEndOfFrame && inFrame && !endOfFrame ? Time.frameCount : Time.frameCount + 1;
                    if (waitFor is WaitForSeconds s) until = Time.time + s.Seconds;
                    return;
                }
                Finish();
            }

            public void Finish()
            {
                Handle.done = true;
                Stack.Clear();
                Routines.Remove(this);
            }
        }
    }
}
