/*
 * Entry point exposing each API area as a property, all built over one factory.
 */
using Potato.Ar.Api.Sdk.Account;
using Potato.Ar.Api.Sdk.Album;
using Potato.Ar.Api.Sdk.App;
using Potato.Ar.Api.Sdk.Common;

namespace Potato.Ar.Api.Sdk
{
    public class PotatoArApi
    {
        public PotatoArApi(IPotatoArApiFactory apiClientFactory)
        {
            // All five groups receive the same factory instance, so ResetNowTs and ApiSign calls
            // from any group act on that one object.
            Album = new AlbumApi(apiClientFactory);
            Ar = new ArApi(apiClientFactory);
            ArCard = new ArCardApi(apiClientFactory);
            Account = new AccountApi(apiClientFactory);
            App = new AppApi(apiClientFactory);
        }

        /// <summary>
        /// Leaves every API property null, since they are get-only and assigned only in the other
        /// constructor.
        /// </summary>
        public PotatoArApi()
        {
        }

        /// <summary>
        /// Returns a new builder on each access.
        /// </summary>
        public static PotatoArApiBuilder Builder => new PotatoArApiBuilder();

        public AlbumApi Album { get; }
        public ArCardApi ArCard { get; }
        public ArApi Ar { get; }
        public AccountApi Account { get; }
        public AppApi App { get; }
    }
}
