/*
 * Runs four cache scenarios one after another and logs every request's result. assert logs an
 * error when a request's SourceType differs from what the scenario expects. testFlow starts each
 * scenario coroutine and waits on a shared flag that the scenario's done callback sets, so
 * scenarios never overlap. Scenarios wait fixed 3-second delays rather than for their callbacks,
 * so any later results are logged during the following scenario. Start also asks DataProvider for
 * the first "beauty" page alongside the tests.
 */
using UnityEngine;
using System.Collections;
using System;
using Wing.Tools.UWebCache;
using Wing.Tools;

public class test : MonoBehaviour
{
    /// <summary>
    /// Logs instead of throwing, so a failed check never stops the flow.
    /// </summary>
    void assert(bool condition, string info)
    {
        if (!condition)
        {
            Debug.LogError(info);
        }
    }

    /// <summary>
    /// Builds the same message either way; only failures go to the error log.
    /// </summary>
    void log(Request req, bool success, long code, string error)
    {
        if (success)
        {
            Debug.Log(string.Format("done:rid-{0},from-{1},status-{2},code-{3},error-{4}", req.RequestID, req.SourceType, success, code, error));
        }
        else
        {
            Debug.LogError(string.Format("done:rid-{0},from-{1},status-{2},code-{3},error-{4}", req.RequestID, req.SourceType, success, code, error));
        }
    }

    void Start()
    {
        StartCoroutine(testFlow());
	    NormalSingleton<DataProvider>.Instance.Load("beauty", 1, true, null);
	}

    IEnumerator testFlow()
    {
        CacherSettings.ShowDebugInfo = true;

        // next is cleared before each scenario and set by that scenario's done callback, and
        // WaitUntil checks it every frame.
        bool next = false;
        StartCoroutine(testSingleResLoad(() =>
        {
            next = true;
        }));
        yield return new WaitUntil(()=>{
            return next;
        });
        next = false;
        StartCoroutine(testLoadErrorRes(() =>
        {
            next = true;
        }));
        yield return new WaitUntil(() => {
            return next;
        });
        next = false;
        StartCoroutine(testThumbnail(() =>
        {
            next = true;
        }));
        yield return new WaitUntil(() => {
            return next;
        });
        next = false;
        StartCoroutine(testLoadLocalFile(() =>
        {
            next = true;
        }));
        yield return new WaitUntil(() => {
            return next;
        });

        next = false;

        // Once all scenarios have signalled done, prints the collected cache statistics.
        MonoSingleton<WebCacher>.Instance.Statistics.Show();
    }

    /*
     * 测试在内存和磁盘缓存都开启的情况下，文件正确的保存到了合适的位置和合适的时候
     */
    IEnumerator testSingleResLoad(System.Action done)
    {
        // Expected order: two requests from the server, one from memory, then two from disk after
        // memory is collected, then memory again, which means a disk hit is expected to refill the
        // memory cache.
        Debug.Log("testSingleResLoad...");
        // Empties the disk cache so that files left by earlier runs cannot serve the first
        // requests.
        MonoSingleton<WebCacher>.Instance.DiskCacher.Collect(null, true);
        string url = "https://assetstorev1-prd-cdn.unity3d.com/package-screenshot/60a0a1fa-3e7f-46be-b25d-98d25a0c6a87_scaled.jpg";
        new Texture2DRequest(url).SetProgress((req, progress) =>
        {
            Debug.Log("progress:"+progress);
        }).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Origin, "data should be download from server");
        }).Load();
        // Sent straight after the first request without waiting, and it is also expected to report
        // Origin.
        new Texture2DRequest(url).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Origin, "data should be download from server");
        }).Load();

        yield return new WaitForSeconds(3f);

        new Texture2DRequest(url).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Memory, "data should be load from memory");
        }).Load();

        yield return new WaitForSeconds(3f);

        // After this collect the image is expected to be gone from memory but still on disk.
        MonoSingleton<WebCacher>.Instance.MemoryCacher.Collect(false, false);
        new Texture2DRequest(url).SetProgress((req, progress) =>
        {
            Debug.Log("progress:" + progress);
        }).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Disk, "data should be load from disk");
        }).Load();
        new Texture2DRequest(url).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Disk, "data should be load from disk");
        }).Load();

        yield return new WaitForSeconds(3f);

        new Texture2DRequest(url).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Memory, "data should be load from memory");
        }).Load();

        yield return new WaitForSeconds(3f);

        if (done!=null)
        {
            done();
        }
    }

    /*
     * 测试加载不能访问的资源时的情况
     */
    IEnumerator testLoadErrorRes(System.Action done)
    {
        Debug.Log("testLoadErrorRes...");
        // Logs progress and the result and checks that the source is Origin; the scenario always
        // ends after the 3-second wait.
        new Texture2DRequest("https://assetstorev1-prd-cdn.unity3d.com/package-screenshot/missing/60a0a1fa-3e7f-46be-b25d-98d25a0c6a87_scaled.jpg").SetProgress((req, progress) =>
        {
            Debug.Log("progress:" + progress);
        }).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Origin, "data should be download from server");
        }).Load();

        yield return new WaitForSeconds(3f);

        if (done != null)
        {
            done();
        }
    }

    /*
     * 测试完整的流程
     */
    IEnumerator testThumbnail(System.Action done)
    {
        Debug.Log("testThumbnail...");
        string thumburl = "https://images.unsplash.com/photo-1500530855697-b586d89ba3ee?ixlib=rb-1.2.1&q=80&fm=jpg&crop=entropy&cs=tinysrgb&w=200&fit=max&ixid=YOUR_UNSPLASH_IXID";
        string url = "https://images.unsplash.com/photo-1500530855697-b586d89ba3ee?ixlib=rb-1.2.1&q=80&fm=jpg&crop=entropy&cs=tinysrgb&w=200&fit=max&ixid=YOUR_UNSPLASH_IXID";
        // Requests the full image with a thumbnail, logs when the thumbnail arrives, and sends
        // with Send rather than Load.
        new Texture2DRequest(url).LoadThumbnail(thumburl, (req, tex) =>
        {
            Debug.Log("thumbnail loaded");
        }).SetProgress((req, progress) =>
        {
            Debug.Log("progress:" + progress);
        }).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Origin, "data should be download from server");
        }).Send();

        yield return new WaitForSeconds(3f);

        if (done != null)
        {
            done();
        }
    }

    /*
     * 测试加载本地资料
     */
    IEnumerator testLoadLocalFile(System.Action done)
    {
        Debug.Log("testLoadLocalFile...");
        new Texture2DRequest("file://" + Application.dataPath + "/../data/1.jpg").SetProgress((req, progress) =>
        {
            Debug.Log("progress:" + progress);
        }).SetCallback((req, success, code, error) =>
        {
            log(req, success, code, error);
            assert(req.SourceType == ESourceType.Origin, "data should be download from local");
        }).Load();

        yield return new WaitForSeconds(3f);

        if (done != null)
        {
            done();
        }
    }
}
