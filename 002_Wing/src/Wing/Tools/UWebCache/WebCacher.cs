/*
 * Answers a Request from memory, then disk, then the origin server. Requests with the same key
 * in flight at the same time share one load; Stop answers a waiting request with
 * Request.ERR_CANCELED. Update drives the memory and disk caches and the download limiter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Wing.Tools.UWebCache
{
    /// <summary>
    /// As a MonoSingleton, Instance finds or creates the single WebCacher. The caches, statistics
    /// and limiter exist only after Awake has run.
    /// </summary>
    public class WebCacher : MonoSingleton<WebCacher>
    {
        //one load and the requests waiting for it
        private class Job
        {
            public string Key;
            public List<Request> Requests = new List<Request>();
            public UnityWebRequest WebRequest;
        }

        private Dictionary<string, Job> _webJobs = new Dictionary<string, Job>();
        private Dictionary<string, Job> _diskJobs = new Dictionary<string, Job>();
        private TaskLimiter _webLimit;

        public MemoryCacher MemoryCacher { get; private set; }
        public DiskCacher DiskCacher { get; private set; }
        public HitStatistics Statistics { get; private set; }

        void Awake()
        {
            MemoryCacher = new MemoryCacher();
            DiskCacher = new DiskCacher(this, "webcache");
            Statistics = new HitStatistics();
            // Relies on TaskLimiter's default maxCount of 5 concurrent downloads.
            _webLimit = new TaskLimiter(limitWebLoad);
        }

        void Update()
        {
            // Without this per-frame pump, queued web loads never start, because TaskLimiter only
            // dispatches from Update.
            MemoryCacher.Update();
            DiskCacher.Update();
            _webLimit.Update();
        }

        public void Request(Request r)
        {
            // An invalid URL is answered at once and is not counted in Statistics.
            if (!Utils.CheckUrl(r.FullUrl))
            {
                r.OnCallback(false, 0, UWebCache.Request.ERR_INVALID_URL);
                return;
            }

            // Hits are recorded only for memory and disk. A request that joins a running download,
            // or goes to the origin, counts only toward the total.
            Statistics.AddTotal();
            if (r.MemoryCache && MemoryCacher.HasKey(r.Key))
            {
                Statistics.AddHit("memory");
                MemoryCacher.Dispatch(r);
                return;
            }

            Job job;
            // This check comes before the disk check, so a request for a key that is already
            // downloading joins that download instead of starting a disk read.
            if (_webJobs.TryGetValue(r.Key, out job))
            {
                job.Requests.Add(r);
                return;
            }

            // DiskCacheAsResponse accepts the disk copy even when IsInTime fails. Otherwise an
            // expired copy falls through to the web, where createWebRequest adds its validators.
            if (r.DiskCache && DiskCacher.HasKey(r.Key) && (r.DiskCacheAsResponse || DiskCacher.IsInTime(r.Key)))
            {
                Statistics.AddHit("disk");
                loadFromDisk(r.Key, new[] { r });
                return;
            }

            job = new Job { Key = r.Key };
            job.Requests.Add(r);
            _webJobs[r.Key] = job;
            // The Job itself is the limiter's source, so TaskLimiter tracks the slot by this
            // object and _download gets it back.
            _webLimit.Push(job, onWebProgress, onWebDone);
        }

        public void Stop(Request r)
        {
            // The || short-circuits, so a request found in a web job is not searched for in disk
            // jobs. A request that is waiting nowhere gets no callback.
            if (leave(_webJobs, r) || leave(_diskJobs, r))
            {
                r.OnCallback(false, 0, UWebCache.Request.ERR_CANCELED);
            }
        }

        //the load goes on while others wait for it
        private bool leave(Dictionary<string, Job> jobs, Request r)
        {
            Job job;
            if (!jobs.TryGetValue(r.Key, out job) || !job.Requests.Remove(r))
                return false;

            // Only the last waiter leaving cancels the load. A web job still queued in the limiter
            // has no WebRequest yet, and _download skips it because its list is empty.
            if (job.Requests.Count == 0)
            {
                jobs.Remove(r.Key);
                if (jobs == _diskJobs)
                {
                    DiskCacher.Stop(r.Key);
                }
                else if (job.WebRequest != null)
                {
                    job.WebRequest.Abort();
                }
            }
            return true;
        }

        private void loadFromDisk(string key, IList<Request> requests)
        {
            Job job;
            // A later call for a key already being read only adds its requests, so one disk read
            // serves all of them. The first request of the first call drives the Dispatch.
            if (!_diskJobs.TryGetValue(key, out job))
            {
                job = new Job { Key = key };
                _diskJobs[key] = job;
                // The callbacks look the job up by key. Once leave or onDiskDone has removed it,
                // late progress or results for that key are dropped.
                DiskCacher.Dispatch(requests[0], (source, value) => onDiskProgress(key, value), (source, res) => onDiskDone(key, res));
            }
            job.Requests.AddRange(requests);
        }

        private void onDiskProgress(string key, float value)
        {
            Job job;
            if (_diskJobs.TryGetValue(key, out job))
            {
                progress(job, value);
            }
        }

        //DiskCacher disposes the web request right after this returns
        private void onDiskDone(string key, TaskResult res)
        {
            Job job;
            if (!_diskJobs.TryGetValue(key, out job))
                return;

            // The job is removed before answering, so a callback that requests the same key again
            // starts a fresh lookup instead of joining this finished job.
            _diskJobs.Remove(key);
            var webRequest = (UnityWebRequest)res.Tag;
            RequestData data = null;
            if (res.Success)
            {
                data = new RequestData { CacheInfo = res.CacheInfo };
                // The data is decoded once, by the first waiter's GetData, and shared with every
                // waiter. On failure data stays null.
                data.SetData(job.Requests[0].GetData(webRequest), res.RawData.Length);
                cacheInMemory(job, data);
            }
            answer(job, data, res.RawData, ESourceType.Disk, res.Success, webRequest.responseCode, webRequest.error);
        }

        private void limitWebLoad(Task task, Action<object> callback)
        {
            // Each download runs as a coroutine on this component. The callback is TaskLimiter's
            // finished.
            StartCoroutine(_download(task, callback));
        }

        private IEnumerator _download(Task task, Action<object> callback)
        {
            var job = task.Source as Job;
            if (job.Requests.Count > 0) //else stopped while queued
            {
                // Only the first waiting request's URL, method, headers and body shape the shared
                // download.
                var webRequest = createWebRequest(job.Requests[0]);
                job.WebRequest = webRequest;
                webRequest.SendWebRequest();
                while (!webRequest.isDone)
                {
                    // Progress is reported once per frame while the request runs, then once more
                    // at the end.
                    task.OnProgress(job, webRequest.downloadProgress);
                    yield return null;
                }

                // If every waiter left during the download, leave has already aborted it and no
                // result is delivered. The request is still disposed and the slot freed.
                if (job.Requests.Count > 0)
                {
                    task.OnProgress(job, webRequest.downloadProgress);
                    TaskResult result = new TaskResult();
                    result.Tag = webRequest;
                    result.RawData = webRequest.downloadHandler != null ? webRequest.downloadHandler.data : null;
                    // isHttpError covers 4xx and 5xx codes, so a 304 counts as success and reaches
                    // onWebDone's revalidation branch.
                    result.Success = !webRequest.isNetworkError && !webRequest.isHttpError;
                    task.OnDone(job, result);
                }
                // Disposal happens right after OnDone returns, so OnDone and the callbacks it
                // triggers must read the response synchronously.
                webRequest.Dispose();
            }
            // This is reached on both paths, so a job stopped while still queued frees its slot
            // too.
            callback(job);
        }

        private UnityWebRequest createWebRequest(Request r)
        {
            var webRequest = r.CreateWebRequest(r.FullUrl);
            webRequest.method = r.Method;
            webRequest.timeout = r.Timeout;
            if (r.Header != null)
            {
                foreach (var kv in r.Header)
                {
                    webRequest.SetRequestHeader(kv.Key, Convert.ToString(kv.Value));
                }
            }
            if (r.Body != null)
            {
                webRequest.uploadHandler = new UploadHandlerRaw(r.Body);
            }

            //a stale disk copy: ask the server whether it changed
            var info = r.DiskCache ? DiskCacher.GetInfo(r.Key) : null;
            if (info != null)
            {
                if (!string.IsNullOrEmpty(info.cacheinfo.etag))
                    webRequest.SetRequestHeader("If-None-Match", info.cacheinfo.etag);
                if (!string.IsNullOrEmpty(info.cacheinfo.lastmodified))
                    webRequest.SetRequestHeader("If-Modified-Since", info.cacheinfo.lastmodified);
            }
            return webRequest;
        }

        private void onWebProgress(object source, float value)
        {
            progress((Job)source, value);
        }

        private void onWebDone(object source, TaskResult res)
        {
            var job = (Job)source;
            var webRequest = (UnityWebRequest)res.Tag;
            // The job is removed first, so requests that arrive during the callbacks start a new
            // job.
            _webJobs.Remove(job.Key);
            // On a 304 with a disk copy, the response goes to DiskCacher.Cache and the same
            // waiters move to a disk read, so they are answered from disk rather than from the
            // empty 304 body.
            if (res.Success && webRequest.responseCode == 304 && DiskCacher.HasKey(job.Key))
            {
                DiskCacher.Cache(job.Key, webRequest);
                loadFromDisk(job.Key, job.Requests.ToArray());
                return;
            }

            RequestData data = null;
            if (res.Success)
            {
                // The response is stored on disk if any waiter wants disk caching, even when the
                // first waiter does not.
                if (job.Requests.Exists(q => q.DiskCache))
                {
                    DiskCacher.Cache(job.Key, webRequest);
                }
                data = new RequestData { CacheInfo = Utils.GetCacheInfo(webRequest) };
                data.ETag = data.CacheInfo.etag;
                data.LastModified = data.CacheInfo.lastmodified;
                // RawData is guarded here because the download handler may be absent. A missing
                // handler records a length of 0.
                data.SetData(job.Requests[0].GetData(webRequest), res.RawData != null ? res.RawData.Length : 0);
                cacheInMemory(job, data);
            }
            answer(job, data, res.RawData, ESourceType.Origin, res.Success, webRequest.responseCode, webRequest.error);
        }

        private void cacheInMemory(Job job, RequestData data)
        {
            // The data goes into memory if any waiter asked for memory caching.
            if (job.Requests.Exists(q => q.MemoryCache))
            {
                MemoryCacher.Cache(job.Key, data);
            }
        }

        private void progress(Job job, float value)
        {
            // Iterating a copy lets a progress callback call Stop, which removes from
            // job.Requests, without breaking the loop.
            foreach (var r in job.Requests.ToArray())
            {
                r.OnProgress(value);
            }
        }

        private void answer(Job job, RequestData data, byte[] raw, ESourceType source, bool success, long code, string error)
        {
            // The waiters are copied and the job's list is emptied, so the job holds no requests
            // after it is answered.
            var requests = job.Requests.ToArray();
            job.Requests.Clear();
            foreach (var r in requests)
            {
                r.SourceType = source;
                // On failure, ResponseRaw and Data are left untouched and the error text is
                // passed. On success the error is an empty string.
                if (success)
                {
                    r.ResponseRaw = raw;
                    r.Data = data;
                }
                // Each callback is isolated: an exception is logged and the remaining requests are
                // still answered.
                try
                {
                    r.OnCallback(success, code, success ? "" : error);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
