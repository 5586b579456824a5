using Microsoft.Win32;

namespace Read64bitRegistryFrom32bitApp
{
    public enum RegHive
    {
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
    }

    /// <summary>
    /// Reads values from the 32-bit view of the registry, where a 32-bit installer writes them,
    /// whatever the bitness of the process.
    /// </summary>
    public static class RegistryWOW6432
    {
        /// <summary>
        /// The value, or null when the key or the value does not exist.
        /// </summary>
        public static object GetRegKey32(RegHive hive, string keyName, string valueName)
        {
            RegistryHive baseHive = hive == RegHive.HKEY_LOCAL_MACHINE ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(baseHive, RegistryView.Registry32))
            using (RegistryKey key = baseKey.OpenSubKey(keyName))
                return key == null ? null : key.GetValue(valueName);
        }
    }
}
