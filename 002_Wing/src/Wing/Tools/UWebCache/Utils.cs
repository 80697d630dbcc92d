/*
 * Static helpers for the web cache. They build file paths under the app's persistent data folder
 * and convert between DateTime and int unix seconds, which is the form CacheInfo.expires is stored
 * in. They read a response's caching headers into a CacheInfo, and check that a URL has a scheme
 * the cache accepts.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

namespace Wing.Tools.UWebCache
{
    public static class Utils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string GetDataPath()
        {
            return Application.persistentDataPath + "/";
        }

        //unix seconds
        public static int ConvertDateTimeInt(DateTime time)
        {
            // Converting to UTC first makes the result independent of the local time zone. The int
            // cast drops fractional seconds, so 1.9 seconds past the epoch gives 1.
            return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime ConvertIntDatetime(int time)
        {
            // This is the inverse of ConvertDateTimeInt, but the result is given in local time.
            return Epoch.AddSeconds(time).ToLocalTime();
        }

        public static float ByteToM(long bytes)
        {
            // Uses binary megabytes, so 1048576 bytes gives 1.0.
            return bytes / 1024f / 1024f;
        }

        //expires from Cache-Control max-age, else the Expires header, else 0 (stale at once)
        public static CacheInfo GetCacheInfo(UnityWebRequest webRequest)
        {
            var info = new CacheInfo();
            info.etag = webRequest.GetResponseHeader("ETag");
            info.lastmodified = webRequest.GetResponseHeader("Last-Modified");
            var cacheControl = webRequest.GetResponseHeader("Cache-Control");
            var expires = webRequest.GetResponseHeader("Expires");
            // A missing Cache-Control header becomes Match.Empty, which fails Success just as a
            // header without max-age does.
            var maxAge = cacheControl == null ? Match.Empty : Regex.Match(cacheControl, @"max-age=(\d+)");
            long age;
            DateTimeOffset date;
            if (maxAge.Success && long.TryParse(maxAge.Groups[1].Value, out age))
            {
                // The sum is a long, and Math.Min caps it so a huge max-age cannot exceed int. For
                // example, now at 1000 plus max-age 3600 gives 4600.
                info.expires = (int)Math.Min(int.MaxValue, ConvertDateTimeInt(DateTime.Now) + age);
            }
            else if (expires != null && DateTimeOffset.TryParse(expires, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
            {
                info.expires = ConvertDateTimeInt(date.UtcDateTime);
            }
            return info;
        }

        public static bool CheckUrl(string url)
        {
            // Only http, https and file URLs with at least one character after :// pass, in any
            // letter case.
            return !string.IsNullOrEmpty(url) && Regex.IsMatch(url, @"^(https?|file)://.+", RegexOptions.IgnoreCase);
        }
    }
}
