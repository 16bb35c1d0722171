using System;
using System.Linq;
using System.Threading.Tasks;
using UC.Common;
using UC.Common.Branding;
using UC.Common.Core;
using UC.Common.Headsets.Models;
using Xunit;

namespace Device.Goto.Tests
{
    /// <summary>The provider's work, run behind the licence check through its internal methods.</summary>
    public class ProviderTests : ServiceTest
    {
        private readonly GotoProvider _provider = new GotoProvider();

        /// <summary>
        /// The typed user name and the server are marked values. The tests can then see which
        /// fields the provider replaces with the service's data and which it keeps.
        /// </summary>
        private static LoginCredentials Credentials(string token)
            => new LoginCredentials { Username = "typed-name", Server = "server-1", AccessToken = new AccessToken(token) };

        [Fact]
        public async Task ProvideCredentials_copies_the_user_from_me_and_the_flows_token()
        {
            var creds = Credentials("old-token");
            var token = new AccessToken("bob-token");

            // The user name and the licensing name are expected from the me look-up, the server is
            // expected unchanged, and the token must be the very object passed in.
            var result = await _provider.ProvideCredentials(creds, token);

            Assert.Equal(("bob@example.com", "bob@example.com", "server-1"), (result.Username, result.LicensingUsername, result.Server));
            Assert.Same(token, result.AccessToken);
            // The input credentials keep their typed name and old token, so the result must be a
            // separate object.
            Assert.Equal(("typed-name", "old-token"), (creds.Username, creds.AccessToken.Token));
        }

        [Fact]
        public async Task GetUserProfile_takes_the_primary_line_and_the_main_number_of_its_region()
        {
            // This branding value is the fallback main number. The profile of the second token's
            // user expects exactly this string as its external number.
            Branding.Current[StringIdentifiers.Goto_DefaultMainDid] = "+1 555 555 0199";

            var bob = await _provider.GetUserProfile(Credentials("bob-token"), null);
            var alice = await _provider.GetUserProfile(Credentials("alice-token"), null);

            // Bob's primary line is his second, and its region JP is not in the map.
            Assert.Equal(("pu-bob", "1002", "Bob Baker", "+1 555 555 0199"), (bob.UserId, bob.InternalTel, bob.Name, bob.ExternalTel));
            // The other user's region is expected to give the United Kingdom main number constant,
            // and its name is not checked.
            Assert.Equal(("pu-alice", "1001", StringIdentifiers.Icd_MainDid_UnitedKingdom), (alice.UserId, alice.InternalTel, alice.ExternalTel));
        }

        [Fact]
        public async Task GetDeviceProfiles_gives_one_landline_with_an_endpoint_for_each_line_in_order()
        {
            // One landline profile is expected, keeping the typed user name rather than the one
            // from the me look-up.
            var profiles = await _provider.GetDeviceProfiles(Credentials("bob-token"), null);

            var profile = Assert.Single(profiles);
            Assert.Equal((DeviceClass.Landline, DeviceType.Goto, "typed-name"), (profile.DeviceClass, profile.DeviceType, profile.Username));
            // The primary line is expected at ordinal 1, after the other line. So the endpoints
            // are numbered from 0 in line order, and the primary line is not moved to the front.
            Assert.Equal(new[] { ("1012", "line-b2", 0), ("1002", "line-b1", 1) },
                profile.DialingEndpoints.Select(e => (e.Number, e.LineId, e.Ordinal)));
        }

        [Fact]
        public async Task The_licence_check_refuses_every_public_call()
        {
            var creds = Credentials("alice-token");

            // The public overloads run behind the licence check, so all three must fail with the
            // stub's refusal.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => _provider.ProvideCredentials(creds, _provider.Id, false));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => _provider.GetUserProfile(creds));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => _provider.GetDeviceProfiles(creds));
        }
    }
}
