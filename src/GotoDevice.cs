/*
 * Device driver for the Goto service. One State holding the REST client, the websocket client and
 * the account identifiers sits behind an AsyncLocked wrapper that the features read through reader
 * locks. The keep-alive builds that state on demand through ConnectIfNeededAsync, BringUpAsync and
 * SetupAsync, and marks the device ready when the state is newly built. It then probes the REST
 * API and checks how fresh the websocket is, and any failure tears the state down and rethrows.
 * Call events from the websocket reach the telephony feature through OnCallEvent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Device.Goto.Client;
using Device.Goto.Client.DTO;
using Device.Goto.Client.WsDTO;
using UC.Common;
using UC.Common.Contacts;
using UC.Common.Core;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.Extensions;
using UC.Common.Logging;
using UC.Common.Misc;
using UC.Common.OAuth;
using Logger = UC.Common.Logging.Logger;

namespace Device.Goto
{
	[DeviceDescription("Goto", DeviceType = DeviceType.Goto)]
	public partial class GotoDevice : DeviceBase
	{
		/// <summary>
		/// Read-only bundle of the connection objects and identifiers gathered by SetupAsync;
		/// disposing it disposes both clients.
		/// </summary>
		private class State : IDisposable
		{
			private readonly GotoClient m_client;
			private readonly GotoWsClient m_ws;
			private readonly string m_userId;
			private readonly string m_organizationId;
			private readonly string m_accountKey;
			public GotoClient Client => m_client;
			public GotoWsClient WebSocket => m_ws;
			public string UserId => m_userId;
			public string OrganizationId => m_organizationId;
			public string AccountKey => m_accountKey;

			public State(GotoClient client, GotoWsClient webSocket, string userId, string organizationId, string accountKey)
			{
				m_client = client;
				m_ws = webSocket;
				m_userId = userId;
				m_organizationId = organizationId;
				m_accountKey = accountKey;
			}

			public Task ConfirmSubscriptionAsync()
			{
				return Task.CompletedTask;
			}

			public void Dispose()
			{
				Client?.Dispose();
				WebSocket?.Dispose();
			}
		}
		/// <summary>
		/// Null until a connection is made and again after TearDown. Connect and teardown replace
		/// it through UpdateObject while the features read it under reader locks.
		/// </summary>
		private readonly AsyncLocked<State> m_state = new AsyncLocked<State>();
		private readonly TelephonyFeature m_telephony;
		private readonly CallHistoryFeature m_callHistoryFeature;
		private readonly PeerHandlerFeature m_peerHandlerFeature;
		/// <summary>
		/// Longest gap, in seconds, without a websocket message before the keep-alive treats the
		/// connection as lost.
		/// </summary>
		private const int KeepPeriodInSeconds = 70;

		private AsyncLocked<State> LockedState => m_state;

		public GotoDevice()
			: base(UC.Common.DeviceType.Goto)
		{
			m_telephony = new TelephonyFeature(this);
			m_callHistoryFeature = new CallHistoryFeature(this);
			m_peerHandlerFeature = new PeerHandlerFeature(this);
		}

		/// <summary>
		/// Feature types not listed here return null.
		/// </summary>
		public override IFeature GetFeature(FeatureType type)
		{
			switch (type)
			{
				case FeatureType.Telephony:
					return m_telephony;
				case FeatureType.CallHistory:
					return m_callHistoryFeature;
				case FeatureType.PeerHandler:
					return m_peerHandlerFeature;
				default:
					return null;
			}
		}

		/// <summary>
		/// Loading does no work; the connection is made later by the keep-alive.
		/// </summary>
		protected override Task<object> InnerLoad(DeviceLoadInfo cfg)
		{
			return Task.FromResult<object>(null);
		}

		protected override Task InnerUnload(bool reset)
		{
			return TearDown(HookState.EndLibUnload);
		}

		protected override async Task KeepAliveProc(KeepAliveState arg)
		{
			try
			{
				// True only when this pass built a new state, so the ready notification fires once
				// per connection.
				if (await ConnectIfNeededAsync())
				{
					ReadyState(true, HookState.Hook);
				}

				await m_state.ReaderLock(async r =>
				{
					await r.Client.GetMe();
					// For example, a last message 71 seconds ago throws, while 69 seconds passes.
					if ((DateTime.Now - r.WebSocket.LastReceived).TotalSeconds > KeepPeriodInSeconds)
					{
						throw new Exception(Spec.Get().WS_CONNECTION_TIMEOUT);
					}
				}, true);
			}
			catch (Exception)
			{
				// Any failure, including the websocket timeout, discards the state so that the
				// next keep-alive connects from scratch; the exception is then rethrown.
				await TearDown(HookState.EndLine);
				throw;
			}
		}
		private Task<bool> ConnectIfNeededAsync()
		{
			// UpdateObjectForResult hands the current state to BringUpAsync, which keeps an
			// existing state or builds a new one; the bool result says whether a new one was
			// built.
			return m_state.UpdateObjectForResult<bool>(BringUpAsync, null);
		}
		async Task<State> SetupAsync()
		{
			GotoClient client = null;
			GotoWsClient webSocket = null;
			string sessionId = null;
			string organizationId = null;
			string accountKey = null;
			string userId = null;
			// The order matters: the session's id is needed for the line subscription,
			// which is made before the websocket connects. On any failure both clients are
			// disposed and the exception is rethrown, so the lock never holds a half-built state.
			try
			{
				var loginAccessToken = OAuthFlow.LoadTokenFromPreferences(Spec.Get().OAUTH_AUTH_STORE_ID);
				client = GotoProvider.CreateClient(loginAccessToken, p => RefreshTokenFromPreferences(p));
				var me = await client.GetMe();
				var userData = await client.GetUserData(me.UserName);
				// The last PBX in the tenant list is used, and its user id falls back to
				// Utils.Unknown.
				var pbx = userData.Data.Tenants.Pbxes.Last();
				userId = pbx.UserInfo.UserId ?? Utils.Unknown;

				var lines = await client.GetLines();
				// Only the first line returned is subscribed to.
				var line = lines.Items.FirstOrDefault();

				var session = await client.CreateSession();
				// The session id is the last segment of the session URL path, e.g.
				// "/v1/sessions/abc" gives "abc".
				sessionId = session.Self.AbsolutePath.Split('/').Last();
				organizationId = line.Organization.Id;
				// The account key comes from the account whose display name matches the PBX name,
				// and otherwise from the first account.
				accountKey = me.UrnScimSchemasExtensionGetGo10.Accounts.FirstOrDefault(r => r.Display == pbx.Name)?.Value ?? me.UrnScimSchemasExtensionGetGo10.Accounts.First().Value;

				await client.AddLineSubscription(sessionId, line.Id, organizationId);

				// Raw messages go to OnWebsocketMessage for logging, and handler objects go to
				// OnCallEvent.
				webSocket = new GotoWsClient(session.Ws, OnWebsocketMessage);
				webSocket.MessageHandler = OnCallEvent;
				await webSocket.Connect();
			}
			catch (Exception ex)
			{
				Logger.Exception(ex, Spec.Get().NAME, Spec.LogRes.DEVICE_GENERAL, 500);
				client?.Dispose();
				webSocket?.Dispose();
				throw;
			}

			// The owner contacts are built from the load info only after the connection steps
			// succeed.
			OwnerContactInt = CreateContact(new ContactInfo
			{
				Tel = LoadInfo.InternalTel,
				DisplayName = LoadInfo.OwnerName,
				InternalInfo = new ContactInfo.InternalContactInfo
				{
					Department = LoadInfo.Department,
					Email = LoadInfo.Email
				}
			});

			OwnerContactExt = CreateContact(new ContactInfo(LoadInfo.ExternalTel, LoadInfo.OwnerName, null));
			return new State(client, webSocket, userId, organizationId, accountKey);
		}

		private async Task<AccessToken> RefreshTokenFromPreferences(AccessToken token)
		{
			return await OAuthFlow.RefreshTokenFromPreferences(GotoProvider.GetOAuthParams(), Spec.Get().OAUTH_AUTH_STORE_ID);
		}
		
		/// <summary>
		/// Returns a flag saying whether a new state was built, together with the state to store.
		/// </summary>
		private async Task<Tuple<bool, State>> BringUpAsync(State state)
		{
			if (state != null)
			{
				return new Tuple<bool, State>(false, state);
			}
			else
			{
				return new Tuple<bool, State>(true, await SetupAsync());
			}
		}

		/// <summary>
		/// Replaces the state with null under the update lock. Errors while closing are logged
		/// instead of thrown, and the device is marked not ready with the given hook state.
		/// </summary>
		private async Task TearDown(HookState f)
		{
			await m_state.UpdateObject(async r =>
			{
				try
				{
					await (r?.ConfirmSubscriptionAsync() ?? Task.CompletedTask);
					r?.Dispose();
				}
				catch (Exception ex)
				{
					Logger.Exception(ex, Spec.Get().EP_TEARDOWN, Spec.LogRes.DEVICE_GENERAL, 427);
				}
				finally
				{
					r?.Dispose();
					ReadyState(false, f);
				}

				return null;
			});

			ReadyState(false, f);
		}
		/// <summary>
		/// Logs each raw incoming message as received data for this device type.
		/// </summary>
		private void OnWebsocketMessage(string message)
		{
			DataLogger.Log(DeviceType.ToString(), DataDirection.Receive, message);
		}

		/// <summary>
		/// Events without Data are dropped, and the cast treats every handler object as a
		/// CallEventDto.
		/// </summary>
		private void OnCallEvent(object obj)
		{
			var dto = (CallEventDto)obj;
			if (dto.Data != null)
			{
				m_telephony.UpdateCall(dto);
			}
		}
	}
}
