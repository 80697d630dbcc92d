/*
 * Captures a snapshot of the running device from Unity's SystemInfo and Application when an
 * instance is constructed, storing it in serializable public fields. Nothing refreshes these
 * values afterwards, so current battery data needs a new instance. The class is partial, so other
 * declarations may add members.
 */
using System;
using UnityEngine;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public partial class ClientDeviceInfo
    {
        public string operatingSystem;
        public int systemMemorySize;
        public int graphicsMemorySize;
        public string graphicsDeviceName;
        public int graphicsShaderLevel;
        public bool supportsShadows;
        public string deviceUniqueIdentifier;
        public string deviceName;
        public string deviceModel;
        public int graphicsDeviceID;
        public string batterStatus;
        public float batteryLevel;
        public string deviceType;
        public string appVersion;
        public string systemLanguage;

        public ClientDeviceInfo()
        {
            operatingSystem = SystemInfo.operatingSystem;
            systemMemorySize = SystemInfo.systemMemorySize;
            graphicsMemorySize = SystemInfo.graphicsMemorySize;
            graphicsDeviceName = SystemInfo.graphicsDeviceName;
            graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
            supportsShadows = SystemInfo.supportsShadows;
            // Set to an empty string instead of being read from SystemInfo.
            deviceUniqueIdentifier = "";
            deviceName = SystemInfo.deviceName;
            deviceModel = SystemInfo.deviceModel;
            graphicsDeviceID = SystemInfo.graphicsDeviceID;
            // Enum values such as battery status, device type and system language are stored as
            // their member names via ToString.
            batterStatus = SystemInfo.batteryStatus.ToString();
            batteryLevel = SystemInfo.batteryLevel;
            deviceType = SystemInfo.deviceType.ToString();
            appVersion = Application.version;
            systemLanguage = Application.systemLanguage.ToString();
        }
    }
}
