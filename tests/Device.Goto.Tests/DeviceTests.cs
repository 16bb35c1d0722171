using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.Misc;
using Xunit;

namespace Device.Goto.Tests
{
    /// <summary>The device as the host drives it: keep-alive, calls, events and history.</summary>
    public class DeviceTests : ServiceTest
    {
        [Fact]
        public async Task KeepAlive_connects_and_Unload_disconnects()
        {
            await Device.KeepAlive();
            Assert.True(Device.IsReady);

            await Device.Unload(false);
            Assert.False(Device.IsReady);
        }

        [Fact]
        public async Task An_outgoing_call_is_dialing_then_connected_then_gone()
        {
            await Device.KeepAlive();

            // NextCall takes changes in the order they were reported. So dialing, connected and
            // idle must arrive in exactly that sequence. Only a number was dialed, so the called
            // name is expected to come from the service's user data.
            await MakeCall("1002", "line-a1");
            var dialing = NextCall();
            Assert.Equal((CallState.Dialing, CallDirection.Outgoing, "Bob Baker", "1002", "1001"),
                (dialing.State, dialing.Direction, dialing.CalledName, dialing.CalledTel, dialing.CallerTel));

            // Each test has a fresh service, so the first call leg it hands out is leg-1, and the
            // second is leg-2.
            await Stub("/leg-1/answer");
            Assert.Equal(CallState.Connected, NextCall().State);

            await Stub("/leg-1/hangup");
            Assert.Equal(CallState.Idle, NextCall().State);
            // Ending the call must remove it from the hub, not just report it as Idle.
            Assert.Null(Telephony.CallHub.GetCallById(dialing.HostId));
        }

        [Fact]
        public async Task An_incoming_call_rings_with_the_caller_and_an_unknown_name_in_the_hosts_word()
        {
            await Device.KeepAlive();

            // The ring carries no name, so the caller name is expected to be the host's unknown
            // marker rather than null or the number.
            await Stub("", new { from = "+15550199", lineId = "line-a1" });
            var ringing = NextCall();
            Assert.Equal((CallState.Ringing, CallDirection.Incoming, Utils.Unknown, "+15550199"),
                (ringing.State, ringing.Direction, ringing.CallerName, ringing.CallerTel));

            await Stub("/leg-1/hangup");
            Assert.Equal(CallState.Idle, NextCall().State);
            Assert.Null(Telephony.CallHub.GetCallById(ringing.HostId));
        }

        [Fact]
        public async Task A_call_that_rings_during_a_connected_call_is_a_call_of_its_own()
        {
            await Device.KeepAlive();
            await MakeCall("1002", "line-a1");
            var bob = NextCall();
            await Stub("/leg-1/answer");
            NextCall();

            // A second ring on the same line while the first call is connected must become a new
            // call with its own host id. Its leg is leg-2.
            await Stub("", new { from = "+15550199", name = "Carol Cole", lineId = "line-a1" });
            var carol = NextCall();
            Assert.NotEqual(bob.HostId, carol.HostId);

            // Hanging up leg-2 must report only that call as Idle and leave the first call
            // connected in the hub.
            await Stub("/leg-2/hangup");
            var gone = NextCall();
            Assert.Equal((carol.HostId, CallState.Idle), (gone.HostId, gone.State));
            Assert.Equal(CallState.Connected, Telephony.CallHub.GetCallById(bob.HostId)?.State);
        }

        [Fact]
        public async Task The_history_has_an_answered_and_a_missed_call()
        {
            await Device.KeepAlive();
            await MakeCall("1002", "line-a1");
            await Stub("/leg-1/answer");
            // The 200 ms pause gives the answered call a duration inside the asserted range of 150
            // ms to 5 s.
            await Task.Delay(200);
            await Stub("/leg-1/hangup");
            // Legs that start within one second are one item, so the next call starts a second later.
            await Task.Delay(1100);
            // This incoming call from the number of the first call's callee is never answered. It
            // is expected as a missed item with zero duration, and its caller name is looked up
            // from that number.
            await Stub("", new { from = "1002", lineId = "line-a1" });
            await Stub("/leg-2/hangup");

            var history = (CallHistoryFeature<GotoDevice>)Device.GetFeature(FeatureType.CallHistory);
            // The items are sorted by start time, so the assertions do not depend on the order
            // FetchCallHistory returns.
            var items = (await history.FetchCallHistory()).OrderBy(i => i.StartTimeUtc).ToArray();

            Assert.Equal(2, items.Length);
            Assert.Equal((CallDirection.Outgoing, true, "Bob Baker"), (items[0].Direction, items[0].IsAnswered, items[0].CalledContact.DisplayName));
            Assert.InRange(items[0].Duration, TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(5));
            Assert.Equal((CallDirection.Incoming, false, TimeSpan.Zero, "Bob Baker"),
                (items[1].Direction, items[1].IsAnswered, items[1].Duration, items[1].CallerContact.DisplayName));
        }

        [Fact]
        public async Task KeepAlive_with_a_refused_token_throws_and_the_next_with_a_good_one_connects()
        {
            // A refused token makes KeepAlive throw with status 401 and leaves IsReady false. A
            // later KeepAlive with a good token must still connect.
            SaveToken("refused-token");
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => Device.KeepAlive());
            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
            Assert.False(Device.IsReady);

            SaveToken("alice-token");
            await Device.KeepAlive();
            Assert.True(Device.IsReady);
        }

        [Fact]
        public async Task MakeCall_before_the_device_is_connected_throws()
        {
            // Without KeepAlive the device is loaded but not connected. Placing a call is expected
            // to throw InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => MakeCall("1002", "line-a1"));
        }
    }
}
