// Stand-in for the host's framework UC.Common: the device base class, the features' contracts,
// calls and the call hub through which a device reports its calls to the host.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UC.Common.Contacts;

namespace UC.Common.Device
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DeviceDescriptionAttribute : Attribute
    {
        public DeviceDescriptionAttribute(string name) { Name = name; }

        public string Name { get; }
        public DeviceType DeviceType { get; set; }
    }

    public class DeviceLoadInfo
    {
        public string InternalTel { get; set; }
        public string ExternalTel { get; set; }
        public string OwnerName { get; set; }
        public string Department { get; set; }
        public string Email { get; set; }
    }

    public enum HookState { Hook, EndLine, EndLibUnload }

    public class KeepAliveState { }

    public enum FeatureType { Telephony, CallHistory, PeerHandler }

    public interface IFeature { }

    /// <summary>What the host does with a device: load it, keep it alive, ask for its features, unload it.</summary>
    public abstract class DeviceBase
    {
        protected DeviceBase(DeviceType deviceType) { DeviceType = deviceType; }

        public DeviceType DeviceType { get; }
        public DeviceLoadInfo LoadInfo { get; private set; }
        public bool IsReady { get; private set; }
        public Contact OwnerContactInt { get; protected set; }
        public Contact OwnerContactExt { get; protected set; }

        public abstract IFeature GetFeature(FeatureType type);
        protected abstract Task<object> InnerLoad(DeviceLoadInfo cfg);
        protected abstract Task InnerUnload(bool reset);
        protected abstract Task KeepAliveProc(KeepAliveState arg);

        public Task<object> Load(DeviceLoadInfo cfg)
        {
            LoadInfo = cfg;
            return InnerLoad(cfg);
        }

        public Task Unload(bool reset) => InnerUnload(reset);

        public Task KeepAlive() => KeepAliveProc(new KeepAliveState());

        public Contact CreateContact(ContactInfo info) => new Contact { Tel = info.Tel, DisplayName = info.DisplayName };

        protected void ReadyState(bool ready, HookState hookState) => IsReady = ready;
    }

    public enum CallState { Unknown, Setup, Dialing, Ringing, Connected, Idle }

    public enum CallDirection { Unknown, Incoming, Outgoing }

    [Flags]
    public enum CallAction
    {
        None = 0,
        Answer = 1 << 0,
        Hangup = 1 << 1,
        Hold = 1 << 2,
        Unhold = 1 << 3,
        Resume = 1 << 4,
        HoldAndAnswer = 1 << 5,
        Conference = 1 << 6,
        ExternalTransfer = 1 << 7,
        OneButtonTransfer = 1 << 8,
        Redirect = 1 << 9,
        ReplacePickup = 1 << 10,
        SendDigit = 1 << 11,
    }

    public static class Misc
    {
        public enum UpdateResult { Unchanged, Changed }
    }

    public class PreparedNumber
    {
        public string DialString { get; set; }
    }

    public class DialingEndpoint
    {
        public string LineId { get; set; }
    }

    public interface ITelephonyFeature : IFeature
    {
        CallHub CallHub { get; }
        Call CreateCall(CallUpdateInfo info);
        Task<Call> MakeCallAsync(PreparedNumber destination, DialingEndpoint dialingEndpoint);
    }

    public class CallUpdateInfo
    {
        public CallUpdateInfo(string id, CallState state)
        {
            Id = id;
            State = state;
        }

        public string Id { get; }
        public CallState State { get; }
        public CallDirection Direction { get; set; }
        public Contact Called { get; set; }
        public Contact Caller { get; set; }
        public object Data { get; set; }
    }

    public class Call
    {
        protected Call(ITelephonyFeature parent, CallUpdateInfo info)
        {
            Parent = parent;
            HostId = info.Id;
            Apply(info);
        }

        public ITelephonyFeature Parent { get; }
        public string HostId { get; }
        public CallState State { get; internal set; }
        public CallDirection Direction { get; private set; }
        public Contact Caller { get; private set; }
        public Contact Called { get; private set; }

        public virtual CallAction Actions
        {
            get
            {
                switch (State)
                {
                    case CallState.Ringing:
                        return CallAction.Answer | CallAction.Hangup | CallAction.Redirect | CallAction.HoldAndAnswer;
                    case CallState.Connected:
                        return CallAction.Hangup | CallAction.Hold | CallAction.Conference | CallAction.ExternalTransfer | CallAction.OneButtonTransfer | CallAction.SendDigit;
                    case CallState.Dialing:
                        return CallAction.Hangup;
                    default:
                        return CallAction.None;
                }
            }
        }

        public virtual Misc.UpdateResult Update(CallUpdateInfo info)
        {
            var changed = State != info.State;
            Apply(info);
            return changed ? Misc.UpdateResult.Changed : Misc.UpdateResult.Unchanged;
        }

        private void Apply(CallUpdateInfo info)
        {
            State = info.State;
            Direction = info.Direction;
            Caller = info.Caller ?? Caller;
            Called = info.Called ?? Called;
        }
    }

    /// <summary>
    /// The calls that a telephony feature reports. Each new call, update and removal is told to the
    /// host through CallChanged; a removed call is reported as Idle.
    /// </summary>
    public class CallHub
    {
        private readonly ITelephonyFeature _feature;
        private readonly Dictionary<string, Call> _calls = new Dictionary<string, Call>();

        public CallHub(ITelephonyFeature feature) { _feature = feature; }

        public event EventHandler<Call> CallChanged;

        public Call GetCallById(string id)
        {
            lock (_calls)
            {
                return _calls.TryGetValue(id, out var call) ? call : null;
            }
        }

        public void UpdateCall(CallUpdateInfo info)
        {
            Call call;
            lock (_calls)
            {
                if (_calls.TryGetValue(info.Id, out call))
                {
                    call.Update(info);
                }
                else
                {
                    _calls[info.Id] = call = _feature.CreateCall(info);
                }
            }
            CallChanged?.Invoke(this, call);
        }

        public void RemoveCallByHostId(string hostId, bool notify)
        {
            Call call;
            lock (_calls)
            {
                if (!_calls.Remove(hostId, out call))
                {
                    return;
                }
            }
            call.State = CallState.Idle;
            if (notify)
            {
                CallChanged?.Invoke(this, call);
            }
        }
    }

    public class CallHistoryItem
    {
        public CallHistoryItem(string id) { Id = id; }

        public string Id { get; }
        public CallDirection Direction { get; set; }
        public bool IsAnswered { get; set; }
        public TimeSpan Duration { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public Contact CalledContact { get; set; }
        public Contact CallerContact { get; set; }
    }

    public class Peer
    {
        public string ImAddress { get; set; }
    }

    public class PeerProfile { }

    public enum MonitorResult { Invalid }
}

namespace UC.Common.Device.Features
{
    public abstract class Feature<T> : IFeature
    {
        protected Feature(T device) { Device = device; }

        public T Device { get; }
    }

    public abstract class TelephonyFeature<T> : Feature<T>, ITelephonyFeature
    {
        protected TelephonyFeature(T device) : base(device) { CallHub = new CallHub(this); }

        public CallHub CallHub { get; }

        public Task<Call> MakeCallAsync(PreparedNumber destination, DialingEndpoint dialingEndpoint)
            => InnerMakeCallAsync(destination, dialingEndpoint);

        public abstract Call CreateCall(CallUpdateInfo info);
        protected abstract Task<Call> InnerMakeCallAsync(PreparedNumber destination, DialingEndpoint dialingEndpoint, string origin = null);
        public abstract Task<Call> FeatureCall(PreparedNumber destination, DialingEndpoint dialingEndpoint);
        public abstract Task<Call> PickupCall(PreparedNumber destination, DialingEndpoint dialingEndpoint);
        protected abstract Task InnerAnswer(Call call, DialingEndpoint dialingEndpoint);
        public abstract Task Hangup(Call call);
        public abstract Task Hold(Call call);
        protected abstract Task InnerUnhold(Call call);
        public abstract Task Deflect(Call call, PreparedNumber destination);
        public abstract Task TransferComplete(Call heldcall, Call call);
        public abstract Task Conference(Call heldcall, Call call);
    }

    public abstract class CallHistoryFeature<T> : Feature<T>
    {
        protected CallHistoryFeature(T device) : base(device) { }

        public abstract Task<CallHistoryItem[]> FetchCallHistory();
    }

    public abstract class PeerFeature<T> : Feature<T>
    {
        protected PeerFeature(T device) : base(device) { }

        protected abstract Task<MonitorResult> InnerMonitorPeer(Peer peer);
        protected abstract Task InnerUnmonitorPeer(Peer peer);
        public abstract Task<Peer[]> FetchPeers();
        public abstract Task<Peer> FetchPeerById(string id);
        public abstract Task<PeerProfile> FetchMyProfile();
        public abstract Task<PeerProfile> FetchPeerProfile(Peer peer);
    }
}
