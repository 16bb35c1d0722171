// Stand-in for the Goto service: its REST, realtime (session, subscriptions, websocket) and
// identity hosts on one address. Its data is account.json beside it; sessions, calls and their
// history live in memory. The /stub routes ring, answer and hang up calls by hand.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

GotoService.ServiceApp.Build(args).Run();

namespace GotoService
{
    public record Organization(string Id, string Name);
    public record PbxData(string Id, string Name, string Domain);
    public record LineData(string Id, string Name, string Number, string Region, bool Primary);
    public record UserData(string UserName, string GivenName, string FamilyName, string PbxUserId, LineData[] Lines);
    public record DidData(string Id, string Number, string Name);
    public record AccountData(Organization Organization, string AccountKey, PbxData Pbx, UserData[] Users,
        DidData[] OutboundDids, Dictionary<string, string> Tokens);

    public record Party(string Name, string Number);
    public record From(string LineId);
    public record InitiateCall(string DialString, From From, bool AutoAnswer);
    public record RingCall(string From, string Name, string LineId);
    public record Entity(string Id, string Type, string Account);
    public record Subscription(string Id, string Type, Entity Entity);

    public class CallRecord
    {
        public string LegId, State;
        public LineData Line;
        public UserData Owner;
        public bool Outgoing;
        public Party Caller, Callee;
        public string Ani;
        public DateTimeOffset Start;
        public DateTimeOffset? Answer, End;
    }

    /// <summary>One websocket of a session; frames are sent one at a time.</summary>
    public class Socket
    {
        private readonly WebSocket _ws;
        private readonly SemaphoreSlim _sending = new SemaphoreSlim(1, 1);

        public Socket(WebSocket ws) { _ws = ws; }

        public async Task Send(string text)
        {
            await _sending.WaitAsync();
            try
            {
                await _ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception) { } // a socket that went away gets no more frames
            finally { _sending.Release(); }
        }
    }

    public class Session
    {
        public string Id;
        public UserData User;
        public readonly ConcurrentDictionary<string, bool> Lines = new();
        public readonly ConcurrentDictionary<Socket, bool> Sockets = new();
    }

    public static class ServiceApp
    {
        public const string Unknown = "Unknown";
        public static readonly TimeSpan KeepAlivePeriod = TimeSpan.FromSeconds(30);

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
            var app = builder.Build();
            var web = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            var data = JsonSerializer.Deserialize<AccountData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "account.json")), web);
            var sessions = new ConcurrentDictionary<string, Session>();
            var calls = new ConcurrentDictionary<string, CallRecord>();
            var history = new ConcurrentQueue<CallRecord>();
            var legs = 0;

            UserData UserOf(HttpContext ctx) => (UserData)ctx.Items["user"];
            UserData UserByName(string userName) => data.Users.FirstOrDefault(u => u.UserName == userName);
            LineData LineById(string id) => data.Users.SelectMany(u => u.Lines).FirstOrDefault(l => l.Id == id);
            string DirectoryName(string number) => data.Users.SelectMany(u => u.Lines).FirstOrDefault(l => l.Number == number)?.Name ?? Unknown;
            IResult NotFound(string what) => Results.NotFound(new { message = what + " is not known" });

            object Identity(UserData u) => new Dictionary<string, object>
            {
                ["schemas"] = new[] { "urn:scim:schemas:core:1.0", "urn:scim:schemas:extension:getgo:1.0" },
                ["id"] = u.PbxUserId,
                ["userName"] = u.UserName,
                ["displayName"] = $"{u.GivenName} {u.FamilyName}",
                ["name"] = new { givenName = u.GivenName, familyName = u.FamilyName },
                ["emails"] = new[] { new { value = u.UserName, type = "work", primary = true } },
                ["urn:scim:schemas:extension:getgo:1.0"] = new { accounts = new[] { new { value = data.AccountKey, display = data.Pbx.Name } } },
            };

            // The recorded calls of a user whose start lies in the asked range, to the second.
            IEnumerable<CallRecord> Recorded(UserData u, HttpRequest request)
            {
                DateTimeOffset Bound(string key, DateTimeOffset otherwise)
                    => request.Query.TryGetValue(key, out var v) ? DateTimeOffset.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : otherwise;
                var from = Bound("startTime", DateTimeOffset.MinValue);
                var to = Bound("endTime", DateTimeOffset.MaxValue);
                return history.Where(c => c.Owner == u)
                    .Where(c => c.Start.AddTicks(-(c.Start.Ticks % TimeSpan.TicksPerSecond)) is var s && s >= from && s <= to);
            }

            long Duration(CallRecord c) => c.Answer.HasValue ? (long)(c.End.Value - c.Answer.Value).TotalMilliseconds : 0;

            // Sends the call's state to every websocket of the sessions subscribed to its line.
            void Publish(CallRecord c)
            {
                app.Logger.LogInformation("call {LegId} on {Line}: {State} {Direction} {Caller} -> {Callee}",
                    c.LegId, c.Line.Id, c.State, c.Outgoing ? "Outgoing" : "Incoming", c.Caller.Number, c.Callee.Number);
                var frame = JsonSerializer.Serialize(new
                {
                    type = "dialog",
                    subId = "dialogs",
                    entityId = c.Line.Id,
                    data = new
                    {
                        legId = c.LegId,
                        created = c.Start.ToUnixTimeMilliseconds(),
                        participant = c.Line.Id,
                        callee = c.Callee,
                        caller = c.Caller,
                        direction = c.Outgoing ? "Outgoing" : "Incoming",
                        state = c.State,
                        ani = c.Ani,
                        originatorId = c.LegId,
                        originatorOrganizationId = data.Organization.Id,
                    },
                }, web);
                foreach (var socket in sessions.Values.Where(s => s.Lines.ContainsKey(c.Line.Id)).SelectMany(s => s.Sockets.Keys))
                {
                    _ = socket.Send(frame);
                }
            }

            CallRecord StartCall(LineData line, bool outgoing, Party other)
            {
                var own = new Party(line.Name, line.Number);
                var c = new CallRecord
                {
                    LegId = "leg-" + Interlocked.Increment(ref legs),
                    State = "Ringing",
                    Line = line,
                    Owner = data.Users.First(u => u.Lines.Contains(line)),
                    Outgoing = outgoing,
                    Caller = outgoing ? own : other,
                    Callee = outgoing ? other : own,
                    Ani = $"{other.Name} <{other.Number}>",
                    Start = DateTimeOffset.UtcNow,
                };
                calls[c.LegId] = c;
                Publish(c);
                return c;
            }

            app.UseWebSockets();

            // Every route but /stub asks for a known bearer token. The websocket is reached by its
            // session's own address, which only the session's creator was given.
            app.Use(async (ctx, next) =>
            {
                var path = ctx.Request.Path;
                var header = ctx.Request.Headers.Authorization.ToString();
                // A bearer token is accepted only if it is a key of the Tokens map read from
                // account.json, which names its user; the real service instead accepts the OAuth
                // access tokens that its own authorization server issues.
                if (header.StartsWith("Bearer ") && data.Tokens.TryGetValue(header.Substring(7), out var userName))
                {
                    ctx.Items["user"] = UserByName(userName);
                }
                else if (!path.StartsWithSegments("/stub") && !(ctx.WebSockets.IsWebSocketRequest && path.Value.EndsWith("/ws")))
                {
                    ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });

            app.MapGet("/identity/v1/Users/{userName}", (HttpContext ctx, string userName) =>
                (userName == "me" ? UserOf(ctx) : UserByName(userName)) is { } u ? Results.Json(Identity(u)) : NotFound("user"));

            app.MapGet("/users/v3/users/{userName}", (string userName) => UserByName(userName) is { } u
                ? Results.Json(new
                {
                    data = new
                    {
                        user = new { externalId = u.UserName, roles = new { } },
                        tenants = new
                        {
                            pbxes = new[]
                            {
                                new
                                {
                                    id = data.Pbx.Id, name = data.Pbx.Name, domain = data.Pbx.Domain,
                                    userInfo = new { userId = u.PbxUserId, first = u.GivenName, last = u.FamilyName, fullName = $"{u.GivenName} {u.FamilyName}" },
                                },
                            },
                        },
                    },
                    meta = new { },
                })
                : NotFound("user"));

            app.MapGet("/users/v1/lines", (HttpContext ctx) => new
            {
                items = UserOf(ctx).Lines.Select(l => new { l.Id, l.Name, l.Number, organization = data.Organization, l.Primary, l.Region }),
            });

            app.MapGet("/users/v1/users", (string organizationId) => new
            {
                items = data.Users.Where(_ => organizationId == data.Organization.Id)
                    .Select(u => new { id = u.PbxUserId, name = $"{u.GivenName} {u.FamilyName}", number = u.Lines.First(l => l.Primary).Number }),
            });

            app.MapGet("/voice-admin/v1/pbxs/{pbxId}", (string pbxId) => pbxId == data.Pbx.Id ? Results.Json(data.Pbx, web) : NotFound("PBX"));

            app.MapGet("/voice-admin/v1/pbxs/{pbxId}/lines/{lineId}", (string pbxId, string lineId) =>
                pbxId == data.Pbx.Id && LineById(lineId) is { } l
                    ? Results.Json(new
                    {
                        name = l.Name,
                        extensionNumber = l.Number,
                        extensionRegion = l.Region,
                        associations = data.Users.Where(u => u.Lines.Contains(l))
                            .Select(u => new { firstName = u.GivenName, lastName = u.FamilyName, emailAddress = u.UserName, primary = l.Primary }),
                    })
                    : NotFound("line"));

            app.MapGet("/voice-admin/v1/pbxs/{pbxId}/outbound-dids/{didId}", (string pbxId, string didId) =>
                pbxId == data.Pbx.Id && data.OutboundDids.FirstOrDefault(d => d.Id == didId) is { } d
                    ? Results.Json(new { number = d.Number, name = d.Name })
                    : NotFound("outbound DID"));

            app.MapPost("/v2/session", (HttpContext ctx) =>
            {
                var session = new Session { Id = Guid.NewGuid().ToString("N"), User = UserOf(ctx) };
                sessions[session.Id] = session;
                var self = $"{ctx.Request.Scheme}://{ctx.Request.Host}/v2/session/{session.Id}";
                return new { self, ws = $"ws://{ctx.Request.Host}/v2/session/{session.Id}/ws", subscriptions = self + "/subscriptions" };
            });

            app.MapPost("/v2/session/{id}/subscriptions", (HttpContext ctx, string id, Subscription[] subscriptions) =>
            {
                if (!sessions.TryGetValue(id, out var session) || session.User != UserOf(ctx))
                {
                    return NotFound("session");
                }
                var valid = subscriptions.Length > 0 && subscriptions.All(s => LineById(s.Entity?.Id) != null && s.Entity.Account == data.Organization.Id);
                if (valid)
                {
                    foreach (var s in subscriptions)
                    {
                        session.Lines[s.Entity.Id] = true;
                    }
                }
                return Results.Json(new { request_valid = valid });
            });

            app.Map("/v2/session/{id}/ws", async (HttpContext ctx, string id) =>
            {
                if (!ctx.WebSockets.IsWebSocketRequest || !sessions.TryGetValue(id, out var session))
                {
                    ctx.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                using var ws = await ctx.WebSockets.AcceptWebSocketAsync();
                var socket = new Socket(ws);
                session.Sockets[socket] = true;
                using var keepAlive = new Timer(_ => _ = socket.Send("{\"type\":\"keepalive\"}"), null, KeepAlivePeriod, KeepAlivePeriod);
                try
                {
                    var buffer = new byte[4096];
                    while ((await ws.ReceiveAsync(buffer, ctx.RequestAborted)).MessageType != WebSocketMessageType.Close)
                    {
                    }
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                }
                catch (Exception) { } // the client went away without closing
                session.Sockets.TryRemove(socket, out _);
            });

            app.MapPost("/calls/v2/calls", (HttpContext ctx, InitiateCall call) =>
            {
                if (string.IsNullOrWhiteSpace(call.DialString))
                {
                    return Results.BadRequest(new { message = "dialString is empty" });
                }
                var line = UserOf(ctx).Lines.FirstOrDefault(l => l.Id == call.From?.LineId);
                if (line == null)
                {
                    return NotFound("line of this user");
                }
                var c = StartCall(line, true, new Party(DirectoryName(call.DialString), call.DialString));
                return Results.Json(new { call_id = c.LegId });
            });

            app.MapGet("/call-history/v1/calls", (HttpContext ctx, string accountKey) => new
            {
                items = (accountKey == data.AccountKey ? Recorded(UserOf(ctx), ctx.Request) : Enumerable.Empty<CallRecord>())
                    .Select(c => new
                    {
                        legId = c.LegId, startTime = c.Start, answerTime = c.Answer, duration = Duration(c),
                        direction = c.Outgoing ? "OUTBOUND" : "INBOUND", caller = c.Caller, callee = c.Callee,
                    }),
            });

            app.MapGet("/call-reports/v1/reports/user-activity/{pbxUserId}", (HttpContext ctx, string pbxUserId, string organizationId) =>
                organizationId == data.Organization.Id && data.Users.FirstOrDefault(u => u.PbxUserId == pbxUserId) is { } u
                    ? Results.Json(new
                    {
                        items = Recorded(u, ctx.Request).Select(c => new
                        {
                            answerTime = c.Answer, endTime = c.End, startTime = c.Start,
                            direction = c.Outgoing ? "OUTBOUND" : "INBOUND", duration = Duration(c),
                            caller = c.Caller, callee = c.Callee, legId = c.LegId,
                        }),
                    })
                    : NotFound("user"));

            app.MapPost("/stub/calls", (RingCall ring) => LineById(ring.LineId) is { } line
                ? Results.Json(new { legId = StartCall(line, false, new Party(ring.Name ?? DirectoryName(ring.From), ring.From)).LegId })
                : NotFound("line"));

            app.MapPost("/stub/calls/{legId}/answer", (string legId) =>
            {
                if (!calls.TryGetValue(legId, out var c))
                {
                    return NotFound("call");
                }
                c.State = "Connected";
                c.Answer = DateTimeOffset.UtcNow;
                Publish(c);
                return Results.Ok();
            });

            app.MapPost("/stub/calls/{legId}/hangup", (string legId) =>
            {
                if (!calls.TryRemove(legId, out var c))
                {
                    return NotFound("call");
                }
                c.State = "Idle";
                c.End = DateTimeOffset.UtcNow;
                history.Enqueue(c);
                Publish(c);
                return Results.Ok();
            });

            return app;
        }
    }
}
