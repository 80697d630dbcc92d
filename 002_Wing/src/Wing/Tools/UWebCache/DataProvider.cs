/*
 * Holds image search results for AR skin changing in a singleton. Load builds a search URL from a
 * keyword and page, and sends a GET with the shared static headers plus a per-search "path"
 * header. It parses the JSON reply with JsonUtility and appends the results to Images, or replaces
 * them. Get then gives bounds-checked access to the stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine;
/// <summary>
/// 这里面是AR换肤得数据
/// </summary>
namespace Wing.Tools.UWebCache {
    public class DataProvider : NormalSingleton<DataProvider> {
        /// <summary>
        /// {0} is the escaped keyword, {1} the page number and {2} the page size. For example,
        /// GetUrl("sky", 2) gives query=sky, per_page=20 and page=2.
        /// </summary>
        private string QueryUrl = "https://unsplash.com/napi/search/photos?query={0}&xp=&per_page={2}&page={1}";
        private string ReferUrl = "https://unsplash.com/";
        /// <summary>
        /// These classes are Serializable so JsonUtility can fill them; their field names must
        /// match the JSON keys.
        /// </summary>
        [Serializable]
        public class ImageUrls
        {
            public string thumb;
            public string small;
            public string regular;
        }
        [Serializable]
        public class ImageInfo {
            public string id;
            public string description;
            public ImageUrls urls;
            public int likes;
            public int width;
            public int height;
        }
        [Serializable]
        public class ImageListInfo {
            public int total;
            public int total_pages;
            public ImageInfo[] results;
        }

        /// <summary>
        /// 换肤数据存储
        /// </summary>
        public List<ImageInfo> Images = new List<ImageInfo>();


        /// <summary>
        /// Runs before the first use of DataProvider, so Headers is ready before any Load.
        /// </summary>
        static DataProvider()
        {
            Headers = new Dictionary<string, object>()
                { 
                    {"referer","https://www.pexels.com/"},
                    {"authority","www.pexels.com"},
                    {"method","GET"},
                    {"scheme","https"},
                    {"accept", "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8"}
                };
        }
        public static Dictionary<string,object> Headers;
        public string GetUrl(string key, int pageNo,int pageSize = 20) {
            return string.Format(QueryUrl,UnityWebRequest.EscapeURL(key),pageNo,pageSize);
        }

        public string GetReferUrl(string key)
        {
            return string.Format(ReferUrl, key);
        }

        /// <summary>
        /// Returns null rather than throwing outside the list; for example, index 5 with five
        /// images stored gives null.
        /// </summary>
        public ImageInfo Get(int index) {
            if(index < 0 || index >= Images.Count){
                return null;
            }
            return Images[index];
        }

        public void Load(string key,int pageNo,bool append = true,System.Action<bool> done = null)
        {
            var url = GetUrl(key, pageNo);
            // Copying the shared headers keeps the per-search "path" entry out of the static
            // dictionary. Without the copy, a second Add of the same key would throw.
            var headers = new Dictionary<string, object>(Headers);
            headers.Add("path",string.Format("/search/{0}/",key));
            Debug.Log(string.Format("/search/{0}/",key));
            var request =new TextRequest(url, null, "GET",null).SetHeader(headers).SetCallback((req, success, code, error) =>
            {
                if (success)
                {
                    // The list is cleared only on success, so a failed non-append request keeps
                    // the previous images.
                    if(!append){
                        Images.Clear();
                    }
                    var list = JsonUtility.FromJson<ImageListInfo>(req.Data.Data.ToString());
                    Debug.Log(list);
                    // A reply without a "results" array adds nothing.
                    if (list.results != null)
                    {
                        Images.AddRange(list.results);
                    }
                }
                // done receives the success flag on failure as well, so callers always get a
                // reply.
                if (done != null)
                {
                    done(success);
                }
            });
            request.Send();
        }
    }
}
