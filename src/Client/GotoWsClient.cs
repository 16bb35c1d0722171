using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Device.Goto.Client.WsDTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UC.Common.Logging;
using Websocket.Client;

namespace Device.Goto.Client
{
    /// <summary>
    /// Thin wrapper over one websocket. Automatic reconnection is off, so callers check IsAlive
    /// and LastReceived and reconnect themselves.
    /// </summary>
    public class GotoWsClient
    {
        public const int PendingWaitTimeout = 5000;

        public delegate void OnMessageDelegate(object obj);
        private readonly WebsocketClient _websocketClient;
        private DateTime _lastReceived = DateTime.MinValue;

        public DateTime LastReceived
        {
            get => _lastReceived;
            private set => _lastReceived = value;
        }

        public GotoWsClient(string url, Action<string> received = null)
        {
            _websocketClient = new WebsocketClient(new Uri(url));
            _websocketClient.IsReconnectionEnabled = false;
            // Every frame updates LastReceived and goes to the raw callback first, even frames
            // that later fail to parse.
            _websocketClient.MessageReceived.Subscribe(msg =>
            {
                LastReceived = DateTime.Now;
                received?.Invoke(msg.Text);
                OnMessage(msg.Text);
            });
        }

        public bool IsAlive => _websocketClient.IsRunning;

        /// <summary>
        /// Non-JSON or non-object frames throw and are dropped, as is an exception from
        /// MessageHandler; each is logged. A null result is skipped as well, so MessageHandler only
        /// ever sees a CallEventDto.
        /// </summary>
        private void OnMessage(string message)
        {

            try
            {
                var obj = JObject.Parse(message).ToObject<CallEventDto>();
                if (obj == null)
                {
                    return;
                }

                MessageHandler?.Invoke(obj);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, Spec.Get().NAME, Spec.LogRes.DEVICE_GENERAL, 500);
            }
        }

        public Uri Url => _websocketClient.Url;

        public OnMessageDelegate MessageHandler { get; set; }

        public async Task Connect()
        {
            await _websocketClient.StartOrFail();
            // Connecting counts as activity, so idle checks measure from the connect time until
            // the first frame arrives.
            LastReceived = DateTime.Now;
        }

        public void Dispose()
        {
            _websocketClient?.Dispose();
        }

        public Task Disconnect()
            => _websocketClient?.Stop(WebSocketCloseStatus.NormalClosure, GotoClient.Values.DisconnectMessage) ??
               Task.CompletedTask;
    }
}
