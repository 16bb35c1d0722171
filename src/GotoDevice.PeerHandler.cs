/*
 * Peer feature for the device. Monitoring any peer reports MonitorResult.Invalid, and unmonitoring
 * completes at once without contacting the service.
 */
using System;
using System.Threading.Tasks;
using UC.Common;
using UC.Common.Device;
using UC.Common.Device.Features;

namespace Device.Goto
{
	public partial class GotoDevice
	{
		private class PeerHandlerFeature : UC.Common.Device.Features.PeerFeature<GotoDevice>
		{
			public PeerHandlerFeature(GotoDevice device)
				: base(device)
			{ }

			protected override Task<MonitorResult> InnerMonitorPeer(Peer peer)
			{
				return Task.FromResult(MonitorResult.Invalid);
			}

			protected override Task InnerUnmonitorPeer(Peer peer)
			{
				return Task.CompletedTask;
			}

			public override Task<Peer[]> FetchPeers()
			{
				throw new NotImplementedException();
			}

			public override Task<Peer> FetchPeerById(string id)
			{
				throw new NotImplementedException();
			}

			public override Task<PeerProfile> FetchMyProfile()
			{
				throw new NotImplementedException();
			}

			public override Task<PeerProfile> FetchPeerProfile(Peer peer)
			{
				// The peer's IM address is parsed into a Uri before the inner fetch, so a null or
				// relative address throws here.
				return InnerFetchPeerProfileAsync(new Uri(peer.ImAddress));
			}

			private Task<PeerProfile> InnerFetchPeerProfileAsync(Uri uri)
			{
				throw new NotImplementedException();
			}
		}
	}
}
