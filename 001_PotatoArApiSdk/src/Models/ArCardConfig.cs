/*
 * Per-card transform values for AR and VR display, stored as separate float components per axis.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class ArCardConfig
    {
        public float arRotateX;
        public float arRotateY;
        public float arRotateZ;

        public float arPosX;
        public float arPosY;
        public float arPosZ;

        public float vrRotateX;
        public float vrRotateY;
        public float vrRotateZ;

        /// <summary>
        /// Scale starts at 1 on each axis while rotation and position start at 0, so a freshly
        /// constructed config applies no scaling.
        /// </summary>
        public float arScaleX = 1;
        public float arScaleY = 1;
        public float arScaleZ = 1;
    }
}
