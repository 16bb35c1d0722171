// Stand-in for the host's framework UC.Common: the identifiers, providers and profiles that the
// host hands to a device plug-in. Only the members that Device.Goto calls.
using System;
using UC.Common.Core;
using UC.Common.Headsets.Models;
using System.Threading.Tasks;

namespace UC.Common
{
    public enum DeviceType { Goto }

    public static class StringIdentifiers
    {
        public const string Goto = "Goto";
        public const string Goto_DefaultMainDid = "Goto_DefaultMainDid";

        // A line's "region": the two-letter country code.
        public const string Icd_RegionAustralia = "AU";
        public const string Icd_RegionAustria = "AT";
        public const string Icd_RegionBelgium = "BE";
        public const string Icd_RegionCanada = "CA";
        public const string Icd_RegionDenmark = "DK";
        public const string Icd_RegionFinland = "FI";
        public const string Icd_RegionFrance = "FR";
        public const string Icd_RegionGermany = "DE";
        public const string Icd_RegionIreland = "IE";
        public const string Icd_RegionItaly = "IT";
        public const string Icd_RegionNetherlands = "NL";
        public const string Icd_RegionNewZealand = "NZ";
        public const string Icd_RegionNorway = "NO";
        public const string Icd_RegionSpain = "ES";
        public const string Icd_RegionSweden = "SE";
        public const string Icd_RegionSwitzerland = "CH";
        public const string Icd_RegionUK = "GB";
        public const string Icd_RegionUSA = "US";

        // Fictional placeholder numbers, not the service's real main numbers.
        public const string Icd_MainDid_Australia = "+61 2 5550 0100";
        public const string Icd_MainDid_Austria = "+43 1 555 0100";
        public const string Icd_MainDid_Belgium = "+32 2 555 0100";
        public const string Icd_MainDid_Denmark = "+45 55 50 01 00";
        public const string Icd_MainDid_Finland = "+358 9 555 0100";
        public const string Icd_MainDid_France = "+33 1 55 50 01 00";
        public const string Icd_MainDid_Germany = "+49 30 555 0100";
        public const string Icd_MainDid_Ireland = "+353 1 555 0100";
        public const string Icd_MainDid_Italy = "+39 06 555 0100";
        public const string Icd_MainDid_Netherlands = "+31 20 555 0100";
        public const string Icd_MainDid_NewZealand = "+64 9 555 0100";
        public const string Icd_MainDid_Norway = "+47 55 50 01 00";
        public const string Icd_MainDid_Spain = "+34 91 555 0100";
        public const string Icd_MainDid_Sweden = "+46 8 555 0100";
        public const string Icd_MainDid_Switzerland = "+41 44 555 0100";
        public const string Icd_MainDid_UnitedKingdom = "+44 20 5550 0100";
        public const string Icd_MainDid_UnitedStatesAndCanada = "+1 555 555 0100";
    }

    public interface ICredentialsProvider
    {
        string Id { get; }
        Task<LoginCredentials> ProvideCredentials(LoginCredentials creds, string providerId, bool auto);
        Task ChangePassword(LoginCredentials creds, string oldPassword, string newPassword);
    }

    public interface IProfileProvider
    {
        Task<UserProfile> GetUserProfile(LoginCredentials credentials);
        Task<DeviceProfile[]> GetDeviceProfiles(LoginCredentials creds);
    }

    public class LoginCredentials : ICloneable
    {
        public AccessToken AccessToken { get; set; }
        public string Username { get; set; }
        public string Server { get; set; }
        public string LicensingUsername { get; set; }

        public object Clone() => MemberwiseClone();
    }

    public class UserProfile
    {
        public string UserId { get; set; }
        public string ExternalTel { get; set; }
        public string InternalTel { get; set; }
        public string Name { get; set; }
    }

    public class DeviceProfile
    {
        public DeviceProfile(string providerId) { ProviderId = providerId; }

        public string ProviderId { get; }
        public string Username { get; set; }
        public string Server { get; set; }
        public AccessToken AccessToken { get; set; }
        public DeviceClass DeviceClass { get; set; }
        public DeviceType DeviceType { get; set; }
        public DialingEndpointInfo[] DialingEndpoints { get; set; }
    }

    public class DialingEndpointInfo
    {
        public DialingEndpointInfo(string number, string lineId, string name, DeviceClass deviceClass, bool canDial)
        {
            Number = number;
            LineId = lineId;
            Name = name;
            DeviceClass = deviceClass;
            CanDial = canDial;
        }

        public string Number { get; }
        public string LineId { get; }
        public string Name { get; }
        public DeviceClass DeviceClass { get; }
        public bool CanDial { get; }
        public int Ordinal { get; set; }
    }
}

namespace UC.Common.Headsets.Models
{
    public enum DeviceClass { Landline }
}

namespace UC.Common.Misc
{
    public static class Utils
    {
        /// <summary>The host's word for a name it does not know.</summary>
        public const string Unknown = "(unknown)";
    }
}

namespace UC.Common.Utils
{
    public static class DictionaryUtils
    {
        public static System.Collections.Generic.Dictionary<string, string> CreateStringDictionaryAndAdd(string key, string value)
            => new System.Collections.Generic.Dictionary<string, string> { { key, value } };
    }
}
