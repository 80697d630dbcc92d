/*
 * Keeps downloaded response bytes as files in a per-instance folder and tracks each file's key,
 * size, last-use time and cache metadata in a caches.json index. The index exists both as the
 * serialized list files and as the dictionary _files keyed by the same key, and each change here
 * updates both. Reads go through Dispatch: the TaskLimiter built in the constructor hands each
 * task to limitFileLoad, which runs the _load coroutine on the owning MonoBehaviour. That
 * coroutine reads the file through UnityWebRequest and reports progress and the result. Update
 * must be called regularly because it drives the limiter, runs periodic collection and writes the
 * index back after changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Networking;

using System.IO;

namespace Wing.Tools.UWebCache
{
	public class DiskCacher
	{
		/// <summary>
		/// Absolute folder for cache files, built so it always ends with "/" and a key can be
		/// appended directly to form a file path.
		/// </summary>
		private string _cacheDir = "";

		/// <summary>
		/// The elapsed time on this timer decides when Update runs the next automatic collection.
		/// </summary>
		private Timer _timer = new Timer();
		private Timer _saveTimer = new Timer(); // for reduce save cacheinfo.json file frequency
		private string _cacheInfoFile = "";
		private DiskCacheInfo _cacheInfo = new DiskCacheInfo();
		/// <summary>
		/// Keys of files whose _load coroutine is running; Stop only records a key in _stops when
		/// it appears here, and _load removes the key from both lists when it ends.
		/// </summary>
		private List<string> _loading = new List<string>();
		private List<string> _stops = new List<string>();
		private TaskLimiter _taskLimit;
		private MonoBehaviour _component;

		/// <summary>
		/// Set when index metadata changes without an immediate save; Update then writes
		/// caches.json and clears the flag.
		/// </summary>
		private bool _cacheInfoDirty;

		public DiskCacher(MonoBehaviour comp, string relDir)
		{
			_component = comp;
			// For example, relDir "web" and relDir "web/" both give the data path followed by
			// "web/".
			_cacheDir = Utils.GetDataPath() + relDir + (relDir.EndsWith("/") ? "" : "/");
			_taskLimit = new TaskLimiter(limitFileLoad);
			_cacheInfoFile = _cacheDir + "caches.json";
			LoadCacheInfo();
			// With the default arguments, Collect removes expired files here only when the
			// recorded total exceeds CacherSettings.MaxDiskCacheSize.
			Collect(DateTime.Now);
		}

		public TaskLimiter TaskLimiter
		{
			get
			{
				return _taskLimit;
			}
		}

		private void LoadCacheInfo()
		{
			if (File.Exists(_cacheInfoFile))
			{
				var json = File.ReadAllText(_cacheInfoFile);
				_cacheInfo = JsonUtility.FromJson<DiskCacheInfo>(json);
				// JsonUtility does not fill the dictionary, so it is rebuilt from the list after
				// loading; duplicate keys in the list make ToDictionary throw.
				_cacheInfo._files = _cacheInfo.files.ToDictionary(i => i.key);
			}
		}

		private void SaveCacheInfo()
		{
			// The folder may not exist yet, because addCacheFile saves the index before it writes
			// the first data file.
			if (!Directory.Exists(_cacheDir))
			{
				Directory.CreateDirectory(_cacheDir);
			}

			var json = JsonUtility.ToJson(_cacheInfo);
			File.WriteAllText(_cacheInfoFile, json);
		}

		public long GetTotalCacheSize()
		{
			// Sums the sizes recorded in the index, not the sizes of the files on disk.
			return _cacheInfo.files.Sum(p => p.size);
		}

		//collect all expired datetime cache file
		//collect all cache file if overflow cache size 
		public void Collect(DateTime? before = null,bool all=false, bool checkCacheSize = true)
		{
			// Work happens only when all is set, size checking is off, or the recorded total
			// exceeds the limit. A negative limit makes that last test true for any total, since
			// the sizes sum to zero or more.
			var beforeCacheSize = GetTotalCacheSize();
			var collected = false;
			if(all || !checkCacheSize || beforeCacheSize > CacherSettings.MaxDiskCacheSize)
			{ 
				var cfList = new List<DiskCacheFileInfo>();
				for (int index = 0; index < _cacheInfo.files.Count; index++)
				{
					var fileInfo = _cacheInfo.files[index];
					var file = this.GetFilename(fileInfo.key);
					// An unlocked entry is deleted when all is set, or when before is given and
					// the entry expires earlier than it. Locked entries are never deleted in this
					// pass.
					if (!fileInfo.Locked && (all || (before != null && Utils.ConvertIntDatetime(fileInfo.cacheinfo.expires)<before.Value)))
					{
						File.Delete(file);
					}
					else
					{
						// Surviving entries whose file no longer exists are dropped from the index
						// here.
						if(File.Exists(file))
							cfList.Add(fileInfo);
					}
				}

				// If the survivors still exceed a non-negative limit, the least recently used
				// unlocked entries are evicted.
				if (CacherSettings.MaxDiskCacheSize >= 0 && cfList.Sum(p => p.size) > CacherSettings.MaxDiskCacheSize)
				{
					// Half is counted over all survivors, locked ones included. With 8 survivors
					// of which 2 are locked, up to 4 of the 6 unlocked ones with the oldest utime
					// are deleted.
					var half = cfList.Count / 2;
					
					foreach (var fileInfo in cfList
						.Where(df=>!df.Locked)
						.OrderBy(p => p.utime) //sorted by used time first 
						.Take(half)
						.ToArray())
					{
						File.Delete(this.GetFilename(fileInfo.key));
						cfList.Remove(fileInfo);
					}
				}

				// Both index views are replaced together so the list and the dictionary hold the
				// same entries.
				_cacheInfo.files = cfList;
				_cacheInfo._files = cfList.ToDictionary(i=>i.key);
				collected = true;
			}

			if (collected)
			{
				// A collection saves the index at once rather than setting _cacheInfoDirty.
				SaveCacheInfo();
				if (CacherSettings.ShowDebugInfo)
				{
					long left = GetTotalCacheSize();
					Debug.Log($"DiskCacher:collect {Utils.ByteToM(beforeCacheSize - left)}M of {Utils.ByteToM(beforeCacheSize)}M, left {Utils.ByteToM(left)}");
				}
			}
		}

		private void limitFileLoad(Task task, Action<object> callback)
		{
			// The TaskLimiter calls this for each dispatched task; the coroutine needs a
			// MonoBehaviour to run on.
			_component.StartCoroutine(this._load(task, callback));
		}

		private string GetFilename(string key)
		{
			return _cacheDir + key;
		}

		public bool HasKey(string key)
		{
			// A found entry has its utime stamped with the current time and the index is marked
			// dirty; Collect uses utime for least-recently-used eviction. An entry whose file is
			// missing is still stamped but returns false.
			if (!_cacheInfo._files.ContainsKey(key))
				return false;

			_cacheInfo._files[key].utime = Utils.ConvertDateTimeInt(DateTime.Now);
			_cacheInfoDirty = true;
			return File.Exists(this.GetFilename(key));
		}

		public bool IsInTime(string key)
		{
			// An entry is in time while its expiry is at or after now; unknown keys are never in
			// time.
			return _cacheInfo._files.ContainsKey(key) && _cacheInfo._files[key].cacheinfo.expires >= Utils.ConvertDateTimeInt(DateTime.Now);
		}

		public void RemoveKey(string key)
		{
			if (_cacheInfo._files.ContainsKey(key))
			{
				var dcInfo = _cacheInfo._files[key];
				_cacheInfo.files.Remove(dcInfo);
				_cacheInfo._files.Remove(key);
				_cacheInfoDirty = true;
			}
			// The file is deleted even when the key has no index entry.
			File.Delete(this.GetFilename(key));
		}

		public byte[] Get(string key)
		{
			// Returns null when the key has no entry or no file; as in GetInfo, a successful
			// lookup counts as a use through HasKey.
			if (HasKey(key))
				return File.ReadAllBytes(this.GetFilename(key));
			return null;
		}

		// return null if key not exists
		public DiskCacheFileInfo GetInfo(string key)
		{
			return HasKey(key) ? _cacheInfo._files[key] : null;
		}

		/// <summary>
		/// Adds or refreshes the index entry for key and writes the data file. A new key always
		/// gets an entry with the current time, the data length and the given cacheInfo; an
		/// existing key is only changed when updateInfo is set.
		/// </summary>
		private void addCacheFile(string key, byte[] data, CacheInfo cacheInfo,bool overwrite=false, bool updateInfo = false)
		{
			// update cacheInfo.json
			if (!_cacheInfo._files.ContainsKey(key))
			{
				var dcInfo = new DiskCacheFileInfo();
				dcInfo.utime = Utils.ConvertDateTimeInt(DateTime.Now);
				_cacheInfo.files.Add(dcInfo);
				_cacheInfo._files[key] = dcInfo;

				dcInfo.key = key;
				dcInfo.size = data.Length;
				dcInfo.cacheinfo = cacheInfo;
				if (!File.Exists(_cacheInfoFile))
				{ // just flush the cache file when first cache a file to disk
					SaveCacheInfo();
				}
				else
				{
					_cacheInfoDirty = true;
				}
			}
			else
			{
				if (updateInfo)
				{
					var dcInfo = _cacheInfo._files[key];
					dcInfo.utime = Utils.ConvertDateTimeInt(DateTime.Now);
					// The recorded size changes only when the new data replaces the file, while
					// the expiry is always taken from the new info.
					if (overwrite) dcInfo.size = data.Length;
					dcInfo.cacheinfo.expires = cacheInfo.expires;
					// Validators are kept when the new info lacks them, so a response without an
					// ETag or Last-Modified leaves the earlier ones in place.
					if (!string.IsNullOrEmpty(cacheInfo.etag))
					{
						dcInfo.cacheinfo.etag = cacheInfo.etag;
					}
					if (!string.IsNullOrEmpty(cacheInfo.lastmodified))
					{
						dcInfo.cacheinfo.lastmodified = cacheInfo.lastmodified;
					}
					_cacheInfoDirty = true;
				}
			}

			// update cache file
			var file = _cacheDir + key;
			// The file is written when it is missing or overwrite is set, so a call without
			// overwrite leaves the existing bytes untouched.
			if (!File.Exists(file) | overwrite)
			{
				File.WriteAllBytes(file, data);
			}

		}

		public void Cache(string key, UnityWebRequest webRequest)
		{
			CacheInfo cacheInfo = Utils.GetCacheInfo(webRequest);

			// A 304 response has no new body, so responseCode 304 updates only the metadata and
			// keeps the existing file; any other code overwrites the file.
			addCacheFile(key, webRequest.downloadHandler.data,cacheInfo,webRequest.responseCode != 304,true);
		}

		//push a task into loader
		public void Dispatch(Request request, Action<object, float> onProgress, Action<object, TaskResult> onDone)
		{
			// The request is queued in the TaskLimiter, which passes it to limitFileLoad and from
			// there to _load.
			_taskLimit.Push(request, onProgress, onDone);
		}

		public void Stop(string key)
		{
			// Keys that are not currently loading are ignored, so a stop issued before the load
			// starts has no effect.
			if (_loading.Contains(key))
			{
				_stops.Add(key);
			}
		}

		//load file from file system and cache response
		private IEnumerator _load(Task task, Action<object> callback)
		{
			// Task.Source must be a Request, since its key, timeout and CreateWebRequest are used
			// directly.
			var request = task.Source as Request;
			_loading.Add(request.Key);
			var filename = this.GetFilename(request.Key);
			// The cache path becomes a file URL, so the request type chosen by CreateWebRequest
			// reads the local file the same way it would read a download.
			filename = "file://" + filename;
			UnityWebRequest localRequest = request.CreateWebRequest(filename);
			localRequest.timeout = request.Timeout;
			localRequest.SendWebRequest();

			var cancel = false;
			while (!localRequest.isDone)
			{
				// A pending stop aborts the request and skips the result: OnDone and the callback
				// are not called for a canceled load.
				if (_stops.Contains(request.Key))
				{
					localRequest.Abort();
					_stops.Remove(request.Key);
					cancel = true;
				}
				else
				{
					task.OnProgress(request, localRequest.downloadProgress);
				}
				yield return null;
			}

			if (!cancel)
			{
				// A failed read deletes the cached file, so later HasKey calls report it missing.
				if (!string.IsNullOrEmpty(localRequest.error))
				{
					File.Delete(this.GetFilename(request.Key));
				}
				TaskResult result = new TaskResult();
				result.Tag = localRequest;
				result.RawData = localRequest.downloadHandler.data;
				result.Success = string.IsNullOrEmpty(localRequest.error);
				// Result metadata comes from the index entry; without an entry, the expiry is set
				// seven days ahead.
				if (_cacheInfo._files.ContainsKey(request.Key))
				{
					result.CacheInfo = _cacheInfo._files[request.Key].cacheinfo;
				}
				else
				{
					result.CacheInfo.expires = Utils.ConvertDateTimeInt(DateTime.Now.AddDays(7));
				}
				task.OnDone(request, result);
				if (callback != null)
				{
					callback.Invoke(request);
				}

				//NOTE:here check the result.Success first, source from filesystem won't cache data 
				if (result.Success)
				{
					// Called without overwrite or updateInfo, so an existing entry and file stay
					// as they are, and a missing entry is created from the result.
					this.addCacheFile(request.Key, result.RawData, result.CacheInfo);
				}
			}

			// The handlers are disposed along with the request once the result has been delivered.
			localRequest.disposeDownloadHandlerOnDispose = true;
			localRequest.disposeUploadHandlerOnDispose = true;
			localRequest.Dispose();

			// Both lists are cleared for the key whether the load finished, failed or was
			// canceled.
			_loading.Remove(request.Key);
			_stops.Remove(request.Key);
		}

		public void Update()
		{
			_taskLimit.Update();
			// A negative DiskAutoGCTime turns automatic collection off.
			if (CacherSettings.DiskAutoGCTime >= 0 && _timer.Elapsed > CacherSettings.DiskAutoGCTime)
			{
				Collect(DateTime.Now);
				_timer.Start();
			}

			// Changes marked dirty are batched, so many uses of cached files lead to a single
			// write of caches.json.
			if(_cacheInfoDirty && _saveTimer.Elapsed > 5) //5s delay
			{ //Save this cache info back to file
				SaveCacheInfo();
				_saveTimer.Start();
				_cacheInfoDirty = false;
			}
		}
	}
}
