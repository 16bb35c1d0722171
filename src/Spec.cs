using UC.Common;

namespace Device.Goto
{
	/// <summary>
	/// The device's fixed strings: log contexts, messages and the words of the service's events.
	/// </summary>
	public class Spec
	{
		private static readonly Spec s_instance = new Spec();

		public static Spec Get() => s_instance;

		public readonly string NAME = "Goto";
		public readonly string EP_TEARDOWN = "Goto.TearDown";
		public readonly string WS_CONNECTION_TIMEOUT = "The realtime websocket has been silent for too long.";
		public readonly string OAUTH_AUTH_STORE_ID = StringIdentifiers.Goto;
		public readonly string ANI_NUMBER_START = "<";
		public readonly string ANI_NUMBER_END = ">";
		public readonly string UNKNOWN = "Unknown";
		public readonly string DIR_OUTGOING = "outbound";

		public static class LogRes
		{
			public const string DEVICE_GENERAL = "Device.General";
		}
	}
}
