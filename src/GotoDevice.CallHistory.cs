/*
 * Builds the device's call history. Under a reader lock on the shared device state, it asks the
 * client for the user's call legs using the stored user id and account key. It groups legs that
 * started in the same second into one item and maps each group to a CallHistoryItem with
 * direction, answered flag, duration, UTC start time and caller and callee contacts. The service's
 * unknown-name placeholder is replaced with Utils.Unknown before the contacts are created.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Device.Goto.Client;
using Device.Goto.Client.DTO;
using UC.Common;
using UC.Common.Contacts;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.Misc;

namespace Device.Goto
{
	public partial class GotoDevice
	{
		private class CallHistoryFeature : UC.Common.Device.Features.CallHistoryFeature<GotoDevice>
		{
			public CallHistoryFeature(GotoDevice device) : base(device)
			{
			}

			public override async Task<CallHistoryItem[]> FetchCallHistory()
			{
				return await Device.LockedState.ReaderLockForResult(async r =>
				{
					CallHistoriesDto callHistories = await r.Client.GetCallHistory(r.UserId, r.AccountKey);
					// Legs are grouped by start time truncated to whole seconds. For example, starts
					// at 12:00:05.2 and 12:00:05.9 fall into one item.
					return callHistories.Items.GroupBy(item => item.StartTime.Ticks / TimeSpan.TicksPerSecond)
						.Select(legs =>
						{
							// An answered leg stands for the whole group, so a group in which any
							// leg was picked up counts as answered. Otherwise the first leg is
							// used. For example, legs [A unanswered, B answered] give B's id,
							// contacts and duration.
							var leg = legs.FirstOrDefault(item => item.AnswerTime.HasValue) ?? legs.First();
							// Any direction other than the spec's outgoing value, compared
							// case-insensitively, is treated as incoming.
							var direction = leg.Direction.Equals(Spec.Get().DIR_OUTGOING,
								StringComparison.OrdinalIgnoreCase)
								? CallDirection.Outgoing
								: CallDirection.Incoming;
							string callerName = leg.Caller.Name;
							string calleeName = leg.Callee.Name;
							string callerNumber = leg.Caller.Number;
							string calleeNumber = leg.Callee.Number;

							if (callerName == Spec.Get().UNKNOWN)
							{
								callerName = Utils.Unknown;
							}

							if (calleeName == Spec.Get().UNKNOWN)
							{
								calleeName = Utils.Unknown;
							}

							var callerContact = Device.CreateContact(
								new ContactInfo(callerNumber, callerName, null));
							var calleeContact = Device.CreateContact(
								new ContactInfo(calleeNumber, calleeName, null));

							// The item takes the chosen leg's id, and Duration is read as
							// milliseconds, so 65000 becomes 1 minute 5 seconds.
							return new CallHistoryItem(leg.LegId)
							{
								Direction = direction,
								IsAnswered = leg.AnswerTime.HasValue,
								Duration = TimeSpan.FromMilliseconds(leg.Duration),
								StartTimeUtc = leg.StartTime.ToUniversalTime().DateTime,
								CalledContact = calleeContact,
								CallerContact = callerContact
							};
						})
						.ToArray();
				}, true);
			}
		}
	}
}
