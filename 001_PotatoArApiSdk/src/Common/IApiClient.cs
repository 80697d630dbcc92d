/*
 * Declares the timestamp and signature header values a client exposes.
 */
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Common
{
    public interface IApiClient
    {
        long ApiHeaderTS { get; set; }

        string ApiHeaderAppSign { get; set; }
    }
}
