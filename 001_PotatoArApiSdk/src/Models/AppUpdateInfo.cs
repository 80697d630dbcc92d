/*
 * Update-check result: whether to update, plus the new version, its text and its link.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class AppUpdateInfo
    {
        public bool shouldUpdate;
        public string newVersion;
        public string newUpdateText;
        public string newUpdateLink;
    }
}
