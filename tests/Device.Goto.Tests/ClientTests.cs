using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UC.Common.Core;
using Xunit;

namespace Device.Goto.Tests
{
    /// <summary>GotoClient as GotoProvider.CreateClient builds it.</summary>
    public class ClientTests : ServiceTest
    {
        [Fact]
        public async Task The_look_ups_come_from_the_services_data()
        {
            using var client = GotoProvider.CreateClient(new AccessToken("alice-token"));
            // The device connects and then places and ends one outgoing call. This gives the call
            // report look-up at the end exactly one leg to return.
            await Device.KeepAlive();
            await MakeCall("1002", "line-a1");
            await Stub("/leg-1/hangup");

            Assert.Equal(new[] { "1001", "1002" }, (await client.GetUsers("org-1")).Items.Select(u => u.Number));
            Assert.Equal("Bob Baker", (await client.GetLine("pbx-1", "line-b1")).Name);
            Assert.Equal("+15555550123", (await client.GetDid("pbx-1", "did-1")).Number);
            Assert.Equal("Example PBX", (string)((JObject)await client.GetPbx("pbx-1"))["name"]);
            Assert.Equal("bob@example.com", (string)((JObject)await client.GetIdentity("bob@example.com"))["userName"]);
            // Only the leg placed above is expected, with the service's direction word and the
            // dialed number as callee.
            var report = Assert.Single((await client.GetCallReports("pu-alice", "org-1")).Items);
            Assert.Equal(("leg-1", "OUTBOUND", "1002"), (report.LegId, report.Direction, report.Callee.Number));
        }

        [Fact]
        public async Task A_refused_request_is_repeated_once_with_the_refreshers_token()
        {
            var refreshes = 0;
            // The refresher counts its calls and answers with the default token, which the service
            // accepts.
            using var client = GotoProvider.CreateClient(new AccessToken("expired-token"), t =>
            {
                refreshes++;
                return Task.FromResult(new AccessToken("alice-token"));
            });

            // Two requests with the expired token must call the refresher only once. So the first
            // refusal swaps the token, and the second request already carries the new one.
            Assert.Equal(2, (await client.GetLines()).Items.Length);
            Assert.Equal(2, (await client.GetLines()).Items.Length);
            Assert.Equal(1, refreshes);

            // With no refresher, the refusal is not retried. It reaches the caller as an
            // HttpRequestException carrying status 401.
            using var without = GotoProvider.CreateClient(new AccessToken("expired-token"));
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => without.GetLines());
            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
        }
    }
}
