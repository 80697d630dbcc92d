using UnityEngine;

namespace Wing.Tools.UWebCache
{
    //counts game seconds since it was created or last started
    public class Timer
    {
        private float _startTime;

        public Timer()
        {
            Start();
        }

        public float Elapsed
        {
            get { return Time.time - _startTime; }
        }

        public void Start()
        {
            _startTime = Time.time;
        }
    }
}
