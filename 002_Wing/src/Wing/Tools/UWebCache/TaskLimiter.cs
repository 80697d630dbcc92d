/*
 * Queues work items and hands each one to a loader callback while fewer than maxCount sources are
 * running. The loader receives the task plus the finished action, and must call that action with
 * the same source to free the slot. Nothing starts until the owner calls Update, which WebCacher
 * does every frame.
 */
using System;
using System.Collections.Generic;

namespace Wing.Tools.UWebCache
{
    public class Task
    {
        public object Source;
        public Action<object, float> OnProgress;
        public Action<object, TaskResult> OnDone;
    }

    public class TaskResult
    {
        public object Tag;
        public byte[] RawData;
        public bool Success;
        public CacheInfo CacheInfo = new CacheInfo();
    }

    //runs queued tasks through the loader, at most maxCount at a time
    public class TaskLimiter
    {
        private Queue<Task> _tasks = new Queue<Task>();
        private List<object> _running = new List<object>();
        private Action<Task, Action<object>> _loader;
        private int _maxCount;

        public TaskLimiter(Action<Task, Action<object>> loader, int maxCount = 5)
        {
            _loader = loader;
            _maxCount = maxCount;
        }

        public void Push(object source, Action<object, float> onProgress, Action<object, TaskResult> onDone)
        {
            _tasks.Enqueue(new Task { Source = source, OnProgress = onProgress, OnDone = onDone });
        }

        public void Update()
        {
            // Slots are filled in FIFO order. For example, with maxCount 5 and 7 tasks queued, one
            // call starts 5 tasks and the other 2 wait for finished and a later Update. A loader
            // that calls finished before returning frees its slot within this same loop.
            while (_running.Count < _maxCount && _tasks.Count > 0)
            {
                var task = _tasks.Dequeue();
                _running.Add(task.Source);
                _loader(task, finished);
            }
        }

        //the loader calls this when the task's source is done, which frees its slot
        private void finished(object source)
        {
            _running.Remove(source);
        }
    }
}
