// Stand-in for the host's framework UC.Common: branding, OAuth settings and the host's sign-in.
// The sign-in itself is not rebuilt; tokens are kept in memory by store id, and the licence
// server's stand-in always refuses.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using UC.Common.Core;

namespace UC.Common.Branding
{
    /// <summary>The string values that the host's branding fills.</summary>
    public class Branding
    {
        private readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public static Branding Current { get; } = new Branding();

        public string this[string key]
        {
            get => TryGetStringOrDefault(key, null);
            set => _values[key] = value;
        }

        public string TryGetStringOrDefault(string key, string defaultValue)
            => _values.TryGetValue(key, out var value) ? value : defaultValue;
    }
}

namespace UC.Common.OAuth
{
    public class OAuthParams
    {
        public string AuthUrl { get; set; }
        public string Csbid { get; set; }

        public static OAuthParams FromBranding() => new OAuthParams
        {
            AuthUrl = Branding.Branding.Current[nameof(AuthUrl)],
            Csbid = Branding.Branding.Current[nameof(Csbid)],
        };
    }

    public static class OAuthFlow
    {
        private static readonly ConcurrentDictionary<string, AccessToken> _tokens = new ConcurrentDictionary<string, AccessToken>();

        /// <summary>Where the host's sign-in ends: the token is kept under the store id.</summary>
        public static void SaveTokenToPreferences(string storeId, AccessToken token) => _tokens[storeId] = token;

        public static AccessToken LoadTokenFromPreferences(string storeId)
            => _tokens.TryGetValue(storeId, out var token) ? token : throw new InvalidOperationException($"No token is saved for {storeId}.");

        public static Task<AccessToken> RefreshTokenFromPreferences(OAuthParams oauthParams, string storeId)
            => Task.FromResult(LoadTokenFromPreferences(storeId));

        /// <summary>
        /// Runs the action with the saved token. With throwIfInvalidLicense the licence is checked
        /// first, and the licence server's stand-in refuses every licence.
        /// </summary>
        public static async Task<T> ExecuteWithOAuthTokenFromPreferences<T>(Func<AccessToken, Task<T>> action, OAuthParams oauthParams, string storeId, bool throwIfInvalidLicense = false)
        {
            if (throwIfInvalidLicense)
            {
                throw new UnauthorizedAccessException("The licence is not valid.");
            }
            return await action(LoadTokenFromPreferences(storeId));
        }
    }
}
