/*
 * Base class for the device, provider and client tests. Each test gets its own ServiceApp on a
 * free loopback port. The branding's OAuth values and GotoClient's me URL point at it, and the
 * default token is saved under the Goto store id. A fresh GotoDevice is loaded with its call
 * changes copied into a queue, which NextCall reads while Stub drives the service's call routes.
 * Test parallelization is turned off for the assembly because the branding, the token store and
 * GotoClient.Values are shared static state that each test overwrites.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Device.Goto.Client;
using GotoService;
using Microsoft.AspNetCore.Builder;
using UC.Common;
using UC.Common.Branding;
using UC.Common.Core;
using UC.Common.Device;
using UC.Common.OAuth;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Device.Goto.Tests
{
    /// <summary>
    /// Starts the service stand-in for each test on a free port of 127.0.0.1, points the device's
    /// settings at it and saves the token as the host's sign-in would.
    /// </summary>
    public abstract class ServiceTest : IAsyncLifetime
    {
        /// <summary>
        /// CallSeen copies the fields at the moment of each change. The hub raises the same Call
        /// object again, and later updates overwrite its state.
        /// </summary>
        public record CallSeen(string HostId, CallState State, CallDirection Direction, string CallerName, string CallerTel, string CalledName, string CalledTel);

        private WebApplication _app;
        private readonly HttpClient _http = new HttpClient();
        /// <summary>
        /// A blocking queue lets NextCall wait for a change that has not been reported yet.
        /// </summary>
        private readonly BlockingCollection<CallSeen> _calls = new BlockingCollection<CallSeen>();
        protected GotoDevice Device { get; private set; }
        protected ITelephonyFeature Telephony => (ITelephonyFeature)Device.GetFeature(FeatureType.Telephony);

        public async Task InitializeAsync()
        {
            // Port 0 lets the system pick a free port, and the real address is read from Urls only
            // after StartAsync.
            _app = ServiceApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            await _app.StartAsync();
            var address = _app.Urls.First();
            _http.BaseAddress = new Uri(address);
            Branding.Current[nameof(OAuthParams.AuthUrl)] = address;
            Branding.Current[nameof(OAuthParams.Csbid)] = address;
            GotoClient.Values.MeStr = address + GotoClient.Values.IdentityStr + "me";
            // The token is saved before the device exists, as the host's sign-in would have done.
            SaveToken("alice-token");
            Device = new GotoDevice();
            // The handler is attached before Load, so no change reported during or after loading
            // is missed.
            Telephony.CallHub.CallChanged += (_, c) => _calls.Add(new CallSeen(c.HostId, c.State, c.Direction,
                c.Caller?.DisplayName, c.Caller?.Tel, c.Called?.DisplayName, c.Called?.Tel));
            await Device.Load(new DeviceLoadInfo());
        }

        public async Task DisposeAsync()
        {
            // The device is unloaded while the service is still running, and the service then gets
            // five seconds to stop.
            await Device.Unload(false);
            using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            await _app.StopAsync(stop.Token);
            await _app.DisposeAsync();
        }

        /// <summary>
        /// Tests that change the token overwrite the same store id that the device and provider
        /// read.
        /// </summary>
        protected static void SaveToken(string token) => OAuthFlow.SaveTokenToPreferences(StringIdentifiers.Goto, new AccessToken(token));

        /// <summary>Rings, answers or hangs up a call through the service's /stub routes.</summary>
        protected async Task Stub(string path, object body = null)
            => (await _http.PostAsJsonAsync("/stub/calls" + path, body ?? new { })).EnsureSuccessStatusCode();

        /// <summary>The next call change that the device reports.</summary>
        protected CallSeen NextCall()
        {
            // After 10 seconds without a change, the test fails with a message rather than
            // hanging.
            Assert.True(_calls.TryTake(out var call, TimeSpan.FromSeconds(10)), "no call change was reported");
            return call;
        }

        /// <summary>
        /// Dials through the same MakeCallAsync the host uses, with the number as dial string and
        /// the line id as endpoint.
        /// </summary>
        protected Task MakeCall(string number, string lineId)
            => Telephony.MakeCallAsync(new PreparedNumber { DialString = number }, new DialingEndpoint { LineId = lineId });
    }
}
