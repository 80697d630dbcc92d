/*
 * Downloads one file on its own background thread into dirPath + fileName, through a ".part" file
 * so that an aborted or failed download leaves no file of that name. progress runs from 0 to
 * exactly 1; isDone follows on the next FairyGUI tick, so a per-frame reader that takes progress
 * and then isDone always sees progress 1 once isDone is true. The callback runs on the download
 * thread.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using FairyGUI;

public class HttpDownLoad
{
    private static readonly HttpClient client = new HttpClient();

    private CancellationTokenSource cancel;

    public float progress { get; private set; }

    public bool isDone { get; private set; }

    public void DownLoad(string url, string dirPath, string fileName, Action callBack, ThreadPriority threadPriority)
    {
        CancellationTokenSource token = cancel = new CancellationTokenSource();
        progress = 0;
        isDone = false;
        Thread thread = new Thread(() => Run(url, dirPath, fileName, callBack, token.Token));
        thread.IsBackground = true;
        thread.Priority = threadPriority;
        thread.Start();
    }

    /// <summary>
    /// Aborts the download; neither isDone nor the callback follow.
    /// </summary>
    public void Close()
    {
        cancel?.Cancel();
    }

    private void Run(string url, string dirPath, string fileName, Action callBack, CancellationToken token)
    {
        string path = dirPath + fileName;
        string part = path + ".part";
        try
        {
            Directory.CreateDirectory(dirPath);
            using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead, token))
            {
                response.EnsureSuccessStatusCode();
                long total = response.Content.Headers.ContentLength ?? -1;
                long received = 0;
                using (Stream input = response.Content.ReadAsStream(token))
                using (FileStream output = File.Create(part))
                {
                    byte[] buffer = new byte[64 * 1024];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        token.ThrowIfCancellationRequested();
                        output.Write(buffer, 0, read);
                        received += read;
                        if (total > 0)
                        {
                            progress = Math.Min(1f, (float)received / total);
                        }
                    }
                }
            }
            token.ThrowIfCancellationRequested();
            File.Move(part, path, true);
            progress = 1f;
            Timers.inst.Add(0.001f, 1, param => isDone = true);
            callBack?.Invoke();
        }
        catch (Exception e)
        {
            if (File.Exists(part))
            {
                File.Delete(part);
            }
            if (!token.IsCancellationRequested)
            {
                UnityEngine.Debug.LogError("download " + url + " failed: " + e.Message);
            }
        }
    }
}
