/*
 * Wraps a REST API reachable at two hosts: most endpoints go to the base URL, while session
 * creation and line subscriptions go to the realtime URL. Each public method builds its URL by
 * concatenating fixed path fragments from Values with caller-supplied ids, then hands
 * ExecuteWithAccessToken a lambda that takes a token string and sends the request with a bearer
 * header from CreateHeader. The token holder and the optional refresher delegate are shared by
 * every call made through one instance. The HttpClient is either supplied or created here, and
 * Dispose releases it according to the ownership flag.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Device.Goto.Client.DTO;
using UC.Common.Core;
using UC.Common.Extensions;
using UC.Common.Misc;
using UC.Common.Networking;
using UC.Common.Utils;

namespace Device.Goto.Client
{
    public partial class GotoClient : IDisposable
    {
        /// <summary>
        /// Base URL is prefixed to every request path except the one read by GetMe.
        /// </summary>
        private readonly string _baseUrl;
        /// <summary>
        /// Prefix for CreateSession and AddLineSubscription only; every other path except GetMe
        /// uses _baseUrl.
        /// </summary>
        private readonly string _realtimeUrl;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// True when Dispose should dispose _httpClient.
        /// </summary>
        private readonly bool _disposeHttpClient;

        public string BaseUrl => _baseUrl;
        public string RealtimeUrl => _realtimeUrl;
        public HttpClient HttpClient => _httpClient;

        /// <summary>
        /// Starts with the constructor's token and is the single token store shared by every
        /// request of this instance.
        /// </summary>
        private readonly AsyncLocked<AccessToken> _accessTokenHolder;
        private readonly RefreshTokenDelegate _tokenRefresher;

        public GotoClient(AccessToken accessToken, 
            RefreshTokenDelegate tokenRefresher = null,
            string baseUrl = "https://api.jive.com",
            string realtimeUrl = "https://realtime.jive.com",
            HttpClient httpClient = null, 
            bool disposeHttpClient = true)
        {
            _baseUrl = baseUrl;
            _realtimeUrl = realtimeUrl;
            _tokenRefresher = tokenRefresher;
            // A client created here is owned by this instance, which the next line relies on.
            _httpClient = httpClient ?? HttpClientFactory.Default.CreateHttpClient();
            // A created client is always owned, whatever disposeHttpClient says: with httpClient
            // null and disposeHttpClient false the flag still becomes true. A supplied client is
            // disposed only when disposeHttpClient is true.
            _disposeHttpClient = httpClient == null || disposeHttpClient;
            _accessTokenHolder = new AsyncLocked<AccessToken>(accessToken);
        }

        /// <summary>
        /// Each request builds a fresh header dictionary holding one authorization entry, made from
        /// the current token value.
        /// </summary>
        private static Dictionary<string, string> CreateHeader(string token) 
            => DictionaryUtils.CreateStringDictionaryAndAdd(Values.Authorization, $"{Values.Bearer} {token}");

        /// <summary>
        /// The DTO is posted as the JSON body, and the response is read back as
        /// InitiateCallResponseDto.
        /// </summary>
        public Task<InitiateCallResponseDto> InitiateCall(InitiateCallDto initiateCallDto)
            => ExecuteWithAccessToken(token => 
                HttpClient.PostJsonForResultAs<InitiateCallResponseDto>(BaseUrl + Values.InitiateCallStr, initiateCallDto, CreateHeader(token)));

        /// <summary>
        /// userId and orgId are appended to the path as given, with no encoding in this method.
        /// </summary>
        public Task<UserActivitiesDto> GetCallReports(string userId, string orgId)
        {
            // The window ends now in UTC and starts one month before that end. Both ends are
            // formatted with the same format string, so both are sent as UTC.
            var end = DateTime.Now.ToUniversalTime();
            // AddMonths keeps the time of day and clamps the day to the shorter month, so an end
            // on day 31 of a month that follows a 30-day month gives a start on day 30.
            var from = end.AddMonths(-1);
            return ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<UserActivitiesDto>(
                    BaseUrl + Values.UserActivitiesStr + userId + Values.WithOrganizationId + orgId + Values.FromDate + 
                    from.ToString(Values.DateTimeFormat) + Values.ToDate + end.ToString(Values.DateTimeFormat) + 
                    Values.EndOfUrl, CreateHeader(token)));
        }

        public Task<CallHistoriesDto> GetCallHistory(string userId, string accountKey)
        {
            // Equivalent to the current UTC instant, taken once so both window ends derive from
            // the same value.
            var end = DateTime.Now.ToUniversalTime();
            // Same one-month window as GetCallReports, both ends in UTC.
            var from = end.AddMonths(-1);
            return ExecuteWithAccessToken(token => 
                HttpClient.GetForResultAs<CallHistoriesDto>(
                    BaseUrl + Values.CallHistoriesStr + accountKey + Values.FromDate + from.ToString(Values.DateTimeFormat) + 
                    Values.ToDate + end.ToString(Values.DateTimeFormat) + Values.EndOfUrl,
                    CreateHeader(token)));
        }

        /// <summary>
        /// Takes no arguments; the lines returned depend only on the token.
        /// </summary>
        public Task<ListLinesResponseDto> GetLines()
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<ListLinesResponseDto>(BaseUrl + Values.ListLinesStr, CreateHeader(token)));

        public Task<ListUsersResponseDto> GetUsers(string orgId)
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<ListUsersResponseDto>(BaseUrl + Values.ListUserStr + orgId, CreateHeader(token)));

        /// <summary>
        /// MeStr is used without BaseUrl, so this request goes wherever that constant points, and
        /// the baseUrl constructor argument has no effect on it.
        /// </summary>
        public Task<MeDto> GetMe()
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<MeDto>(Values.MeStr, CreateHeader(token)));

        public Task<UserDataResponseDto> GetUserData(string username)
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<UserDataResponseDto>(BaseUrl + Values.UserDataStr + username,
                    CreateHeader(token)));

        /// <summary>
        /// The reply is deserialized as a plain object, with no typed shape.
        /// </summary>
        public Task<object> GetIdentity(string username)
            => ExecuteWithAccessToken(token => HttpClient.GetForResultAs<object>(BaseUrl + Values.IdentityStr + username,
                CreateHeader(token)));

        public Task<LineExDto> GetLine(string pbxId, string lineId)
            => ExecuteWithAccessToken(token => HttpClient.GetForResultAs<LineExDto>(BaseUrl + Values.PbxStr + pbxId + Values.LinesEnd + lineId,
                CreateHeader(token)));

        /// <summary>
        /// The PBX id and the outbound DID id are joined by the OutboundDidsEnd fragment.
        /// </summary>
        public Task<OutboundDidDto> GetDid(string pbxId, string didId)
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<OutboundDidDto>(
                    BaseUrl + Values.PbxStr + pbxId + Values.OutboundDidsEnd + didId, CreateHeader(token)));

        /// <summary>
        /// Same untyped result as GetIdentity.
        /// </summary>
        public Task<object> GetPbx(string pbxId)
            => ExecuteWithAccessToken(token =>
                HttpClient.GetForResultAs<object>(BaseUrl + Values.PbxOnlyStr + pbxId,
                    CreateHeader(token)));

        /// <summary>
        /// An empty object is posted as the body; the returned DTO describes the new session used
        /// by AddLineSubscription.
        /// </summary>
        public Task<CreateSessionDto> CreateSession() =>
            ExecuteWithAccessToken(token =>
                HttpClient.PostJsonForResultAs<CreateSessionDto>(RealtimeUrl + Values.SessionStr,
                    new object(), CreateHeader(token)));

        /// <summary>
        /// The body is a one-element array holding one subscription, whose id and type are fixed
        /// constants. The entity carries the line id, with the organization passed as its account.
        /// The reply tells only whether the request was valid.
        /// </summary>
        public Task<AddSessionResponseDto> AddLineSubscription(string sessionId, string lineId, string organizationId) =>
            ExecuteWithAccessToken(token =>
                HttpClient.PostJsonForResultAs<AddSessionResponseDto>(
                    RealtimeUrl + Values.SessionStr + sessionId + Values.AddSubscriptionStr, new []
                    {
                        new AddSubscriptionDto 
                        {
                            Id = Values.AddSubscription,
                            Type = Values.AddSubscriptionType,
                            Entity = new EntityDto
                            {
                                Id = lineId,
                                Type = Values.Line,
                                Account = organizationId
                            }
                        }
                    }, CreateHeader(token)));

        /// <summary>
        /// Exposes the delegate given at construction, which may be null.
        /// </summary>
        public RefreshTokenDelegate TokenRefresher => _tokenRefresher;

        #region IDisposable

        public void Dispose()
        {
            // A caller-owned client is left open, so it can outlive this instance.
            if (_disposeHttpClient)
            {
                HttpClient?.Dispose();
            }
        }

        #endregion
    }
}
