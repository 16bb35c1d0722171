// The start: does the host's part for the Goto device and no more. It points the settings at the
// service, saves the token as the host's sign-in would, loads the device, keeps it alive, shows
// the calls it reports and reads commands: call <number> <lineId>, history, quit.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Device.Goto;
using Device.Goto.Client;
using UC.Common;
using UC.Common.Branding;
using UC.Common.Core;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.OAuth;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <service address> <token>");
    return 1;
}

// Trailing slashes are cut so that joined paths do not double them: an address ending in "/" loses
// it, and MeStr becomes the address followed by "/identity/v1/Users/me" with a single slash.
var address = args[0].TrimEnd('/');
Branding.Current[nameof(OAuthParams.AuthUrl)] = address;
Branding.Current[nameof(OAuthParams.Csbid)] = address;
GotoClient.Values.MeStr = address + GotoClient.Values.IdentityStr + "me";
OAuthFlow.SaveTokenToPreferences(StringIdentifiers.Goto, new AccessToken(args[1]));

var device = new GotoDevice();
var telephony = (ITelephonyFeature)device.GetFeature(FeatureType.Telephony);
var history = (CallHistoryFeature<GotoDevice>)device.GetFeature(FeatureType.CallHistory);
telephony.CallHub.CallChanged += (_, call) => Console.WriteLine(
    $"call {call.HostId}: {call.State} {call.Direction}, caller {call.Caller?.DisplayName} <{call.Caller?.Tel}>, called {call.Called?.DisplayName} <{call.Called?.Tel}>");

// Holds the readiness last printed, so a line is written only when IsReady changes; it starts
// false, so nothing is printed until the device first reports ready.
var ready = false;
async Task KeepAlive()
{
    // Errors are printed and not thrown, so the readiness check below still runs and the task that
    // the timer discards does not fault on them.
    try
    {
        await device.KeepAlive();
    }
    catch (Exception ex)
    {
        Console.WriteLine("error: " + ex.Message);
    }
    if (device.IsReady != ready)
    {
        ready = device.IsReady;
        Console.WriteLine(ready ? "device ready" : "device not ready");
    }
}

await device.Load(new DeviceLoadInfo());
await KeepAlive();
// The first tick comes 30 seconds after the direct call above and then every 30 seconds; the timer
// is disposed when the program returns.
using var timer = new Timer(_ => _ = KeepAlive(), null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));

string command;
while ((command = Console.ReadLine()) != null)
{
    // Splitting on single spaces makes doubled spaces into empty words: "call  123" gives the
    // number "" and the line id "123", and an empty line falls to the help text.
    var words = command.Trim().Split(' ');
    try
    {
        switch (words[0])
        {
            case "call":
                // A missing number or line id is passed on as null; anything MakeCallAsync throws
                // is printed by the catch below and the loop goes on.
                await telephony.MakeCallAsync(new PreparedNumber { DialString = words.ElementAtOrDefault(1) },
                    new DialingEndpoint { LineId = words.ElementAtOrDefault(2) });
                break;
            case "history":
                foreach (var item in await history.FetchCallHistory())
                {
                    Console.WriteLine($"{item.StartTimeUtc:u} {item.Direction} {(item.IsAnswered ? "answered" : "missed")} {item.Duration}, " +
                        $"caller {item.CallerContact.DisplayName} <{item.CallerContact.Tel}>, called {item.CalledContact.DisplayName} <{item.CalledContact.Tel}>");
                }
                break;
            case "quit":
                await device.Unload(false);
                return 0;
            default:
                Console.WriteLine("commands: call <number> <lineId>, history, quit");
                break;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine("error: " + ex.Message);
    }
}
// Reached when standard input ends, so the device is unloaded the same way as after quit.
await device.Unload(false);
return 0;
