/*
 * Wraps AppUpdateInfo as the data object of the update-check envelope, reached through info.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class AppUpdateDataInfo
    {
        public AppUpdateInfo info;
    }
}
