/*
 * Shared base for the API wrappers. It turns an envelope whose success flag is false into a
 * PotatoException that carries the server's first error, or a generic message when the list is
 * empty.
 */
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Responses;

namespace Potato.Ar.Api.Sdk.Common
{
    public class ApiBase
    {
        public ApiBase() {
        }

        protected EnvelopeResponse<T> CheckResponse<T>(EnvelopeResponse<T> responseEnvelope) {
            if (!responseEnvelope.success)
                throw new PotatoException(responseEnvelope.errors == null || responseEnvelope.errors.Count == 0
                    ? "操作失败"
                    : responseEnvelope.errors[0]);
            return responseEnvelope;
        }
    }
}
