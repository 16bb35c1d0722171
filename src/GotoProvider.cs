/*
 * Supplies login credentials, a user profile and device profiles for the Goto backend. Three
 * public methods pass an internal overload to OAuthFlow.ExecuteWithOAuthTokenFromPreferences,
 * which runs it with an AccessToken. Each internal overload opens a GotoClient through
 * CreateClient and disposes it when done. In between it queries the current user, user data or
 * phone lines, and maps the replies into UserProfile, DeviceProfile or LoginCredentials objects.
 * OAuth parameters are read from branding on every call, and a static region table picks the
 * external number for a user profile.
 */
using System ;
using System.Collections.Generic ;
using System.Linq ;
using System.Threading.Tasks ;
using System.Net.Http ;
using UC.Common.Logging ;
using UC.Common ;
using UC.Common.Core ;
using UC.Common.OAuth ;
using UC.Common.Misc ;
using UC.Common.Networking ;
using UC.Common.Headsets.Models ;
using Device.Goto.Client ;
using Device.Goto.Client.DTO ;
using UC.Common.Device ;
using UC.Common.Extensions ;
using UC.Common.Branding ;

namespace Device.Goto
{
    /// <summary>
    /// Holds no instance state, only the static region table, so calls do not depend on one
    /// another.
    /// </summary>
    public class GotoProvider : ICredentialsProvider, IProfileProvider
    {
        public const string Tag = "Goto" ;

        public string Id => StringIdentifiers.Goto ;

        // Country to Main DID mapping.
        static readonly Dictionary<string, string> _countryToMainDidMap =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { StringIdentifiers.Icd_RegionAustralia      , StringIdentifiers.Icd_MainDid_Australia },
            { StringIdentifiers.Icd_RegionAustria        , StringIdentifiers.Icd_MainDid_Austria },
            { StringIdentifiers.Icd_RegionBelgium        , StringIdentifiers.Icd_MainDid_Belgium },
            { StringIdentifiers.Icd_RegionCanada         , StringIdentifiers.Icd_MainDid_UnitedStatesAndCanada },
            { StringIdentifiers.Icd_RegionDenmark        , StringIdentifiers.Icd_MainDid_Denmark },
            { StringIdentifiers.Icd_RegionFinland        , StringIdentifiers.Icd_MainDid_Finland },
            { StringIdentifiers.Icd_RegionFrance         , StringIdentifiers.Icd_MainDid_France },
            { StringIdentifiers.Icd_RegionGermany        , StringIdentifiers.Icd_MainDid_Germany },
            { StringIdentifiers.Icd_RegionIreland        , StringIdentifiers.Icd_MainDid_Ireland },
            { StringIdentifiers.Icd_RegionItaly          , StringIdentifiers.Icd_MainDid_Italy },
            { StringIdentifiers.Icd_RegionNetherlands    , StringIdentifiers.Icd_MainDid_Netherlands },
            { StringIdentifiers.Icd_RegionNewZealand     , StringIdentifiers.Icd_MainDid_NewZealand },
            { StringIdentifiers.Icd_RegionNorway         , StringIdentifiers.Icd_MainDid_Norway },
            { StringIdentifiers.Icd_RegionSpain          , StringIdentifiers.Icd_MainDid_Spain },
            { StringIdentifiers.Icd_RegionSweden         , StringIdentifiers.Icd_MainDid_Sweden },
            { StringIdentifiers.Icd_RegionSwitzerland    , StringIdentifiers.Icd_MainDid_Switzerland },
            { StringIdentifiers.Icd_RegionUK             , StringIdentifiers.Icd_MainDid_UnitedKingdom },
            { StringIdentifiers.Icd_RegionUSA            , StringIdentifiers.Icd_MainDid_UnitedStatesAndCanada },
        } ;

        /// <summary>
        /// Nothing is cached here, so each caller gets parameters built from the branding in effect
        /// at that moment.
        /// </summary>
        public static OAuthParams GetOAuthParams()
        {
            return OAuthParams.FromBranding() ;
        }

        /// <summary>
        /// The returned client wraps an HTTP client and is disposable, so callers own it and
        /// release it with a using block.
        /// </summary>
        public static GotoClient CreateClient( AccessToken t, RefreshTokenDelegate refreshTokenDelegate = null )
        {
            var oauthParams = GetOAuthParams() ;

            // The inner handler is wrapped so that outgoing and incoming HTTP text is written to
            // DataLogger under the Goto device name, one log call per direction.
            var httpClient = HttpClientFactory.Default.CreateHttpClient( inner =>
                new HttpClientLoggingHandler2( inner,
                    text => DataLogger.Log( nameof(DeviceType.Goto), DataDirection.Send, text ),
                    text => DataLogger.Log( nameof(DeviceType.Goto), DataDirection.Receive, text ) ) ) ;
            return new GotoClient( t, refreshTokenDelegate, oauthParams.AuthUrl, oauthParams.Csbid, httpClient, true ) ;
        }

        /// <summary>
        /// The OAuth flow takes the token from stored preferences, and with throwIfInvalidLicense
        /// set it throws rather than returning when the license check fails.
        /// </summary>
        public Task<UserProfile> GetUserProfile( LoginCredentials credentials )
        {
            return OAuthFlow.ExecuteWithOAuthTokenFromPreferences( t => GetUserProfile( credentials, t ),
                GetOAuthParams(), StringIdentifiers.Goto, throwIfInvalidLicense : true ) ;
        }

        internal async Task<UserProfile> GetUserProfile( LoginCredentials credentials, AccessToken t )
        {
            using ( var client = CreateClient( credentials.AccessToken ) )
            {
                var me = await client.GetMe() ;
                // GetMe must finish first because its UserName is the key for the user-data query.
                var userData = await client.GetUserData( me.UserName ) ;
                var lines = await client.GetLines() ;
                // First throws InvalidOperationException when no line is flagged Primary, which
                // includes an empty Items list.
                var line = lines.Items.First( e => e.Primary ) ;
                // The last PBX of the tenant is used. When there is none, pbx is null and UserId
                // becomes null through the null-conditional access.
                var pbx = userData.Data.Tenants.Pbxes.LastOrDefault() ;

                // Resolve the main DID from the line's region, or fall back to the branded default.
                var extTel = _countryToMainDidMap.GetValueOrDefault( line.Region, null ) ;
                // The lookup ignores case. For example, a region equal to the Canada identifier
                // yields the US-and-Canada DID. An unmapped region yields null, so the branded
                // default is used, and that default itself falls back to the US-and-Canada DID.
                if ( extTel.IsNullOrEmpty() )
                { extTel = Branding.Current.TryGetStringOrDefault( StringIdentifiers.Goto_DefaultMainDid, StringIdentifiers.Icd_MainDid_UnitedStatesAndCanada ) ; }

                return new UserProfile
                {
                    UserId = pbx?.UserInfo.UserId,
                    ExternalTel = extTel,
                    InternalTel = line.Number,
                    Name = line.Name,
                } ;
            }
        }

        public Task<DeviceProfile[]> GetDeviceProfiles( LoginCredentials creds )
        {
            return OAuthFlow.ExecuteWithOAuthTokenFromPreferences( t => GetDeviceProfiles( creds, t ),
            GetOAuthParams(), StringIdentifiers.Goto, throwIfInvalidLicense : true ) ;
        }

        internal async Task<DeviceProfile[]> GetDeviceProfiles( LoginCredentials creds, AccessToken t )
        {
            using ( var client = CreateClient( creds.AccessToken ) )
            {
                var lines = await client.GetLines() ;

                // The lambda captures this counter, so the endpoints get Ordinal values 0, 1, 2
                // and so on in the order Items is enumerated.
                var index = 0 ;

                // ToDictionary throws ArgumentException if two lines share an Id, so line Ids must
                // be unique.
                var didMap = lines.Items.ToDictionary( e => e.Id,
                    line =>
                    {
                        var deviceClass = DeviceClass.Landline ;
                        return new DialingEndpointInfo( line.Number, line.Id, line.Name, deviceClass, deviceClass == DeviceClass.Landline )
                        { Ordinal = index++ } ;
                    } ) ;

                // A single profile is returned, and it carries every line of the account as a
                // dialing endpoint.
                return new DeviceProfile[]
                {
                    new DeviceProfile( StringIdentifiers.Goto )
                    {
                        Username = creds.Username,
                        Server = creds.Server,
                        AccessToken = creds.AccessToken,
                        DeviceClass = DeviceClass.Landline,
                        DeviceType = DeviceType.Goto,
                        DialingEndpoints = didMap.Values.ToArray()
                    },
                } ;
            }
        }

        public Task ChangePassword( LoginCredentials creds, string oldPassword, string newPassword )
        {
            throw new NotImplementedException() ;
        }

        public Task<LoginCredentials> ProvideCredentials( LoginCredentials creds, string providerId, bool auto )
        {
            // The parameters are read once here and handed to the OAuth flow, which uses them to
            // obtain the token t.
            var oauthParams = GetOAuthParams() ;

            return OAuthFlow.ExecuteWithOAuthTokenFromPreferences( t => ProvideCredentials( creds, t ),
            oauthParams, StringIdentifiers.Goto, throwIfInvalidLicense : true ) ;
        }

        internal async Task<LoginCredentials> ProvideCredentials( LoginCredentials creds, AccessToken t )
        {
            using ( var client = CreateClient( t ) )
            {
                var me = await client.GetMe() ;
                // The updates go to the object returned by Clone rather than to the caller's creds
                // argument.
                var cred = ( LoginCredentials )creds.Clone() ;

                cred.Username = me.UserName ;
                // The same user name is used for both login and licensing.
                cred.LicensingUsername = me.UserName ;
                // The token stored is the one supplied by the OAuth flow, not whatever creds held
                // before.
                cred.AccessToken = t ;

                return cred ;
            }
        }
    }
}
