/*
 * Adds or removes a named program under the machine-wide Run key, which Windows reads to start
 * programs at logon. setValue and removeValue open the subkey writable through getRegistryKey,
 * make one change and close it.
 */
using Microsoft.Win32;

namespace FeedExpress
{
    /// <summary> 
    /// Various Registry utilities
    /// </summary>
    public class RegistryUtil
    {
		public RegistryUtil() 
		{}

		public static void setValue(RegistryKey root, string key, string valueKey, string newValue) 
		{
			// OpenSubKey returns null when the subkey doesn't exist.
			RegistryKey registryKey = getRegistryKey(root, key, true);
			registryKey.SetValue(valueKey, newValue);
			registryKey.Close ();
		}
		
		public static void removeValue(RegistryKey root, string key, string valueKey) 
		{
			RegistryKey registryKey = getRegistryKey(root, key, true);
			// DeleteValue throws when the value is absent, hence the check first.
			if(registryKey.GetValue(valueKey) != null)
				registryKey.DeleteValue(valueKey);
			registryKey.Close ();
		}
		
		public static RegistryKey getRegistryKey(RegistryKey root, string key, bool writeAble) 
		{
			return root.OpenSubKey(key, writeAble);
		}

		public static void addProgramToRun(string programName, string programPath)
		{
			// set persistance + fast add
			setValue(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Run", programName, programPath);
			Registry.LocalMachine.Close ();
		}

		public static void removeProgramFromRun(string programName)
		{
			removeValue(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Run", programName);
			Registry.LocalMachine.Close ();
		}
	}
}
