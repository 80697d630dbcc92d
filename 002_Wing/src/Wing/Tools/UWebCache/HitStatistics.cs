/*
 * Counts hits per key against one shared total and reports each key's hit rate as hits divided by
 * total, logging a summary through Debug.Log. Callers record each lookup with AddTotal and each
 * hit with AddHit, as two separate calls.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Wing.Tools.UWebCache
{
    public class HitStatistics
    {
        private Dictionary<string, int> _hits = new Dictionary<string, int>();
        private int _total = 0;

        public void Start()
        {
            _total = 0;
            // Start swaps in a new dictionary while Clear empties the existing one; both reset the
            // total.
            this._hits = new Dictionary<string, int>();
        }

        public int Total
        {
            get { return _total; }
        }

        /// <summary>
        /// Only the per-key count goes up here; AddTotal counts the total on its own.
        /// </summary>
        public void AddHit(string key="default")
        {
            if(_hits.ContainsKey(key))
            {
                _hits[key] += 1;
            }
            else
            {
                _hits[key] = 1;
            }
        }

        public void AddTotal()
        {
            _total += 1;
        }

        /// <summary>
        /// For example, 3 hits on a key out of 4 totals give 0.75. With no totals the rate is 0,
        /// and an unknown key counts as 0 hits.
        /// </summary>
        public float GetRate(string key = "default")
        {
            if (_total > 0)
            {
                var hit = 0;
                if (_hits.ContainsKey(key))
                {
                    hit = _hits[key];
                }
                return hit / (float)_total;
            }
            return 0;
        }

        public void Clear()
        {
            _total = 0;
            _hits.Clear();
        }

        public string GetInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("statistic info:");
            sb.Append("\n\t total:" + _total);
            foreach (var kv in _hits)
            {
                // Rates print with three decimals, so 0.75 shows as 0.750.
                sb.Append(string.Format("\n\t {0} hit rate:{1:N3}", kv.Key, GetRate(kv.Key)));
            }
            return sb.ToString();
        }

        public void Show()
        {
            Debug.Log(GetInfo());
        }
    }
}
