/*
 * Places outgoing calls and maps call events pushed over the websocket onto the call hub.
 * UpdateCall turns an event's state string into a CallState and ignores unknown and setup-like
 * states. On Idle it removes the event's leg and drops the call once no legs remain. Otherwise it
 * builds caller and callee contacts and sends a CallUpdateInfo keyed by the other party's number.
 * The hub creates calls through CreateCall as GotoCall objects whose state object carries the leg
 * id and participant. Making a call only asks the client to start it and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Device.Goto.Client.DTO;
using Device.Goto.Client.WsDTO;
using UC.Common;
using UC.Common.Contacts;
using UC.Common.Core;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.Extensions;
using UC.Common.Misc;

namespace Device.Goto
{
	public partial class GotoDevice
	{
		private class TelephonyFeature : UC.Common.Device.Features.TelephonyFeature<GotoDevice>
		{
			public override Call CreateCall(CallUpdateInfo info)
			{
				return new GotoCall(this, info);
			}
			/// <summary>
			/// State names match case-insensitively. Hold, Established and Setup all map to Setup,
			/// which UpdateCall discards, so those events change nothing. Ringing maps to Dialing,
			/// and UpdateCall turns that into Ringing for incoming calls.
			/// </summary>
			private static readonly Dictionary<string, CallState> CallStates = new Dictionary<string, CallState>(StringComparer.OrdinalIgnoreCase)
			{
				{"Ringing", CallState.Dialing},
				{"Connected", CallState.Connected},
				{"Hold", CallState.Setup},
				{"Idle", CallState.Idle},
				{"Established", CallState.Setup},
				{"Setup", CallState.Setup},
			};

			public TelephonyFeature(GotoDevice device) : base(device)
			{
			}

			protected override Task<Call> InnerMakeCallAsync(PreparedNumber destination, DialingEndpoint dialingEndpoint, string origin = null)
			{
				return Device.LockedState.ReaderLockForResult(async r =>
				{
					// The call starts with AutoAnswer set and uses the dialing endpoint's line id
					// as the originating line.
					await r.Client.InitiateCall(new InitiateCallDto { AutoAnswer = true, DialString = destination.DialString, From = new FromDto { LineId = dialingEndpoint.LineId } });
					return (Call)null;
				}, true);
			}

			public override Task<Call> FeatureCall(PreparedNumber destination, DialingEndpoint dialingEndpoint)
			{
				throw new NotImplementedException();
			}

			public override Task<Call> PickupCall(PreparedNumber destination, DialingEndpoint dialingEndpoint)
			{
				throw new NotImplementedException();
			}
			protected override Task InnerAnswer(Call call, DialingEndpoint dialingEndpoint)
			{
				throw new NotImplementedException();
			}
			public override Task Hangup(Call call)
			{
				throw new NotImplementedException();
			}

			public override Task Hold(Call call)
			{
				throw new NotImplementedException();
			}

			protected override Task InnerUnhold(Call call)
			{
				throw new NotImplementedException();
			}
			public override Task Deflect(Call call, PreparedNumber destination)
			{
				throw new NotImplementedException();
			}
			public override Task TransferComplete(Call heldcall, Call call)
			{
				throw new NotImplementedException();
			}
			public override Task Conference(Call heldcall, Call call)
			{
				throw new NotImplementedException();
			}

			internal void UpdateCall(CallEventDto arg)
			{
				// The direction is compared exactly and case-sensitively, so only the string
				// "Outgoing" marks an outgoing event.
				var isOutgoing = arg.Data.Direction == "Outgoing";
				var legId = arg.Data.LegId.ToString();
				// A call is identified by the other party's number: the callee for outgoing calls,
				// the caller for incoming ones. An empty number falls back to the literal
				// "Unknown", so all such calls share one id.
				var callPeerId = isOutgoing ? arg.Data?.Callee.Number : arg.Data?.Caller.Number;
				if (callPeerId.IsNullOrEmpty()) callPeerId = "Unknown";

				var status = CallStates.GetValueOrDefault(arg.Data.State, CallState.Unknown);
				if (status == CallState.Unknown)
				{
					return;
				}

				if (status == CallState.Setup)
				{
					return;
				}

				// The lookup uses the peer number chosen above, and the cast relies on the hub
				// holding the GotoCall objects made by CreateCall.
				var call = (GotoCall)CallHub.GetCallById(callPeerId);
				if (status == CallState.Idle)
				{
					if (call != null)
					{
						// Each Idle event removes only its own leg, and the call leaves the hub
						// once no legs remain. For example, a call with two legs survives the
						// first Idle event and is removed on the second.
						call.CallLegs.Remove(legId);
						if (!call.CallLegs.Any())
						{
							CallHub.RemoveCallByHostId(call.HostId, true);
						}
					}

					return;
				}

				var callerNumber = arg.Data?.Caller.Number;
				var callerName = arg.Data?.Caller.Name;
				var calleeNumber = arg.Data?.Callee.Number;
				var calleeName = arg.Data?.Callee.Name;
				var ani = arg.Data?.Ani ?? Utils.Unknown;

				// For outgoing calls whose ANI contains the start marker, the ANI is read as name,
				// start marker, number, end marker. The trimmed text before the start marker
				// becomes the callee name, and the text from one character after the start marker
				// up to the end marker becomes the callee number.
				if (isOutgoing && ani.Contains(Spec.Get().ANI_NUMBER_START))
				{
					calleeName = ani.Substring(0, ani.IndexOf(Spec.Get().ANI_NUMBER_START)).Trim();
					var numberStart = ani.IndexOf(Spec.Get().ANI_NUMBER_START) + 1;
					ani = ani.Substring(numberStart, ani.IndexOf(Spec.Get().ANI_NUMBER_END) - numberStart);
					calleeNumber = ani;
				}

				if (callerName == Spec.Get().UNKNOWN)
				{
					callerName = Utils.Unknown;
				}

				if (calleeName == Spec.Get().UNKNOWN)
				{
					calleeName = Utils.Unknown;
				}

				var callerContact = Device.CreateContact(new ContactInfo(callerNumber, callerName, null));
				var calleeContact = Device.CreateContact(new ContactInfo(calleeNumber, calleeName, null));

				// A Dialing state on an incoming event means this phone is being rung, so it is
				// reported as Ringing.
				if (status == CallState.Dialing && !isOutgoing)
				{
					status = CallState.Ringing;
				}

				CallHub.UpdateCall(new CallUpdateInfo(callPeerId, status)
				{
					Direction = isOutgoing ? CallDirection.Outgoing : CallDirection.Incoming,
					Called = calleeContact,
					Caller = callerContact,
					Data = new GotoCall.StateObject
					{
						CallId = callPeerId,
						LegId = legId,
						Participant = arg.Data.Participant
					}
				});
			}
		}
	}
}
