// Stand-in for the host's framework UC.Common: its extension methods and contacts.
using System.Collections.Generic;

namespace UC.Common.Extensions
{
    public static class CommonExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        /// <summary>The object as a T, or null when it is not one.</summary>
        public static T Cast<T>(this object value) where T : class => value as T;

        /// <summary>The value under the key, or the default when the key is null or not there.</summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
            => key != null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;
    }
}

namespace UC.Common.Contacts
{
    public class ContactInfo
    {
        public ContactInfo() { }

        public ContactInfo(string tel, string displayName, InternalContactInfo internalInfo)
        {
            Tel = tel;
            DisplayName = displayName;
            InternalInfo = internalInfo;
        }

        public string Tel { get; set; }
        public string DisplayName { get; set; }
        public InternalContactInfo InternalInfo { get; set; }

        public class InternalContactInfo
        {
            public string Department { get; set; }
            public string Email { get; set; }
        }
    }

    public class Contact
    {
        public string Tel { get; set; }
        public string DisplayName { get; set; }
    }
}
