/*
 * Holds the fixed path pieces, query keys and date format from which the client builds its service
 * addresses, and runs each request with the held access token. ExecuteWithAccessToken reads the
 * token under the holder's lock, hands only its string to the request delegate, and takes the lock
 * again only to store a refreshed token.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Device.Goto.Client
{
    public partial class GotoClient
    {
        /// <summary>
        /// The parts of the service's URLs. Every path but MeStr is put behind BaseUrl or RealtimeUrl.
        /// </summary>
        public static class Values
        {
            public const string Authorization = "Authorization";
            public const string Bearer = "Bearer";
            /// <summary>
            /// Unlike the constants, this is a full address that can be replaced at run time; the
            /// example sets it to the service address plus IdentityStr and "me".
            /// </summary>
            public static string MeStr { get; set; } = "https://api.getgo.com/identity/v1/Users/me";
            public const string ListLinesStr = "/users/v1/lines";
            public const string ListUserStr = "/users/v1/users?organizationId=";
            public const string UserDataStr = "/users/v3/users/";
            public const string IdentityStr = "/identity/v1/Users/";
            /// <summary>
            /// PbxOnlyStr and PbxStr hold the same text.
            /// </summary>
            public const string PbxOnlyStr = "/voice-admin/v1/pbxs/";
            public const string PbxStr = "/voice-admin/v1/pbxs/";
            public const string LinesEnd = "/lines/";
            public const string OutboundDidsEnd = "/outbound-dids/";
            public const string InitiateCallStr = "/calls/v2/calls";
            public const string CallHistoriesStr = "/call-history/v1/calls?accountKey=";
            public const string UserActivitiesStr = "/call-reports/v1/reports/user-activity/";
            public const string WithOrganizationId = "?organizationId=";
            /// <summary>
            /// This piece and the ones after it begin with "&amp;", so they must follow a piece
            /// that has already opened the query with "?", such as WithOrganizationId or
            /// CallHistoriesStr.
            /// </summary>
            public const string FromDate = "&startTime=";
            public const string ToDate = "&endTime=";
            public const string EndOfUrl = "&pageSize=1000";
            /// <summary>
            /// T and Z are quoted literals, so the formatted text carries no offset and is right
            /// only for a time that is already in UTC.
            /// </summary>
            public const string DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";
            public const string SessionStr = "/v2/session/";
            public const string AddSubscriptionStr = "/subscriptions";
            public const string AddSubscription = "dialogs";
            public const string AddSubscriptionType = "dialog";
            public const string Line = "line.v2";
            public const string DisconnectMessage = "Closing";
        }

        /// <summary>
        /// Runs the request with the current token. When the service answers 401 and a refresher
        /// is set, the refreshed token is stored for later calls and the request is repeated once.
        /// </summary>
        private async Task<T> ExecuteWithAccessToken<T>(Func<string, Task<T>> request)
        {
            var token = await _accessTokenHolder.ReaderLockForResult(t => Task.FromResult(t), false);
            try
            {
                return await request(token?.Token);
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized && _tokenRefresher != null)
            {
                var refreshed = await _tokenRefresher(token);
                await _accessTokenHolder.UpdateObject(_ => Task.FromResult(refreshed));
                return await request(refreshed?.Token);
            }
        }
    }
}
