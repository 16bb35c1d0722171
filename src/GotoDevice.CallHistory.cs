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
					CallHistoriesDto agg = await r.Client.GetCallHistory(r.UserId, r.AccountDomain);
					// Legs are grouped by start time truncated to whole seconds (ticks /
					// 10,000,000). For example, starts at 12:00:05.2 and 12:00:05.9 fall into one
					// item.
					return agg.Items.GroupBy(item => item.StartTime.Ticks / 10000000)
						.Select(j =>
						{
							// The answered leg is preferred, otherwise the first one. Missed
							// therefore means no leg in the group was answered.
							var completeCalls = j.FirstOrDefault(item => item.AnswerTime.HasValue) ??
												j.First();
							var direction = completeCalls.Direction.Equals(Spec.Get().DIR_OUTGOING,
								StringComparison.OrdinalIgnoreCase)
								? CallDirection.Outgoing
								: CallDirection.Incoming;
							bool missed = !completeCalls.AnswerTime.HasValue;
							string nameObserved = completeCalls.Caller.Name;
							string nameCalled = completeCalls.Callee.Name;
							string numberObserved = completeCalls.Caller.Number;
							string numberCalled = completeCalls.Callee.Number;

							if (nameObserved == Spec.Get().UNKNOWN)
							{
								nameObserved = Utils.Unknown;
							}

							if (nameCalled == Spec.Get().UNKNOWN)
							{
								nameCalled = Utils.Unknown;
							}

							var callerContact = Device.CreateContact(
								new ContactInfo(numberObserved, nameObserved, null));
							var calleeContact = Device.CreateContact(
								new ContactInfo(numberCalled, nameCalled, null));

							// The item id is the chosen leg's id. Duration is read as
							// milliseconds.
							return new CallHistoryItem(completeCalls.LegId)
							{
								Direction = direction,
								IsAnswered = !missed,
								Duration = TimeSpan.FromMilliseconds(completeCalls.Duration),
								StartTimeUtc = completeCalls.StartTime.ToUniversalTime().DateTime,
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
