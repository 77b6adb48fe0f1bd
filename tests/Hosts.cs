/*
 * Prepares a per-process environment for code that reads WMI data, a directory and monitor
 * registry entries from locations named by environment variables. On its first call Set writes the
 * generated files and registry keys into a fresh temporary folder. On every call it points
 * WMI_REPOSITORY, DIRECTORY_FILE and CLICKONCE_ACTIVATION_URI at them, so repeated calls re-point
 * the variables without rewriting anything.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Tests
{
	/// <summary>
	/// Writes the WMI repository, the directory and the monitors' registry keys that the
	/// stand-ins read, and points the settings at them.
	/// </summary>
	static class Hosts
	{
		/// <summary>
		/// GUIDs substituted into the directory file, so tests can compare looked-up users and
		/// groups against them.
		/// </summary>
		public const string UserGuid = "6f1b0c3e-2a4d-4e5f-9a8b-1c2d3e4f5a6b";
		public const string GroupGuid = "0a1b2c3d-4e5f-4a6b-8c7d-9e0f1a2b3c4d";
		public const string OtherGroupGuid = "1b2c3d4e-5f6a-4b7c-9d8e-0f1a2b3c4d5e";
		/// <summary>
		/// Published through CLICKONCE_ACTIVATION_URI on every Set call.
		/// </summary>
		public const string ActivationUri = "http://localhost/site/deploy/publish/App.application?sid=3f2504e0-4f89-11d3-9a0c-0305e82c3301&lang=2&ref=T-42&ec1=1";

		/// <summary>
		/// Temporary folder for the generated files; null until the first Set call, which makes the
		/// writing happen once per process.
		/// </summary>
		static string s_Folder;

		public static void Set()
		{
			if (s_Folder == null)
			{
				s_Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
				Directory.CreateDirectory(s_Folder);
				File.WriteAllText(Path.Combine(s_Folder, "wmi.xml"), Wmi);
				File.WriteAllText(Path.Combine(s_Folder, "directory.xml"), DirectoryFile
					.Replace("LOGIN", Environment.UserName).Replace("USERGUID", UserGuid)
					.Replace("OTHERGUID", OtherGroupGuid).Replace("GROUPGUID", GroupGuid));
				// The registry path variable is set before the first registry write below.
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(s_Folder, "registry"));
				// Two entries share the same maker, model and serial, one is not attached, and
				// Default_Monitor has a generic name, giving duplicate, unplugged and default
				// cases.
				Monitor("DELA0AC", "DEL", "U2412M", "S1", true);
				Monitor("DELA0AD", "DEL", "U2412M", "S1", true);
				Monitor("SAM0B1C", "SAM", "Unplugged", "S3", false);
				Monitor("GSM5B7F", "GSM", "Flatron", "S2", true);
				Monitor("Default_Monitor", "XYZ", "Generic", "S9", true);
			}
			Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(s_Folder, "wmi.xml"));
			Environment.SetEnvironmentVariable("DIRECTORY_FILE", Path.Combine(s_Folder, "directory.xml"));
			Environment.SetEnvironmentVariable("CLICKONCE_ACTIVATION_URI", ActivationUri);
		}

		/// <summary>
		/// Creates one entry under Enum\Display with a fixed device-instance subkey. Class is set
		/// to Monitor, a Control subkey is created only for attached monitors, and Device
		/// Parameters holds the EDID from FunctionsTests.Edid. Each key is closed after writing.
		/// </summary>
		static void Monitor(string instance, string maker, string model, string serial, bool attached)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"System\CurrentControlSet\Enum\Display\" + instance + @"\5&1a2b3c&0&UID4352");
			key.SetValue("Class", "Monitor");
			if (attached)
				key.CreateSubKey("Control").Close();
			RegistryKey parameters = key.CreateSubKey("Device Parameters");
			parameters.SetValue("EDID", FunctionsTests.Edid(maker, model, serial));
			parameters.Close();
			key.Close();
		}

		/// <summary>
		/// WMI classes as instances of typed properties, with array values as value children. It
		/// includes a second processor, an adapter that is not IP-enabled, a USB disk, and values
		/// with stray spaces.
		/// </summary>
		const string Wmi = @"<wmi>
  <instance class='Win32_ComputerSystem'>
    <property name='Domain' type='string'>WORKGROUP</property>
    <property name='Name' type='string'>PC01</property>
    <property name='Manufacturer' type='string'>Maker Inc.</property>
    <property name='Model' type='string'>Book 14 </property>
  </instance>
  <instance class='Win32_BIOS'><property name='SerialNumber' type='string'>CSN-1</property></instance>
  <instance class='Win32_SystemEnclosure'><property name='ChassisTypes' type='uint16[]'><value>10</value><value>3</value></property></instance>
  <instance class='Win32_Processor'>
    <property name='DeviceID' type='string'>CPU0</property>
    <property name='Name' type='string'>Core</property>
    <property name='Manufacturer' type='string'>GenuineIntel</property>
    <property name='MaxClockSpeed' type='uint32'>2400</property>
    <property name='L2CacheSize' type='uint32'>1024</property>
  </instance>
  <instance class='Win32_Processor'>
    <property name='DeviceID' type='string'>CPU1</property>
    <property name='MaxClockSpeed' type='uint32'>2400</property>
  </instance>
  <instance class='Win32_NetworkAdapterConfiguration'>
    <property name='Description' type='string'>Ethernet</property>
    <property name='MACAddress' type='string'>00:11:22:33:44:55</property>
    <property name='IPEnabled' type='boolean'>true</property>
    <property name='IPAddress' type='string[]'><value>127.0.0.1</value><value>::1</value></property>
  </instance>
  <instance class='Win32_NetworkAdapterConfiguration'>
    <property name='Description' type='string'>Wireless</property>
    <property name='IPEnabled' type='boolean'>false</property>
  </instance>
  <instance class='Win32_DiskDrive'>
    <property name='Model' type='string'>SSD</property>
    <property name='InterfaceType' type='string'>SCSI</property>
    <property name='Size' type='uint64'>512105932800</property>
  </instance>
  <instance class='Win32_DiskDrive'>
    <property name='Model' type='string'>Stick</property>
    <property name='InterfaceType' type='string'>USB</property>
    <property name='Size' type='uint64'>16000000000</property>
  </instance>
  <instance class='Win32_PhysicalMedia'><property name='SerialNumber' type='string'> DSN-1 </property></instance>
  <instance class='Win32_PhysicalMedia'><property name='SerialNumber' type='string'>DSN-2</property></instance>
  <instance class='Win32_CDROMDrive'>
    <property name='Name' type='string'>DVD-RW</property>
    <property name='MediaType' type='string'>DVD Writer</property>
    <property name='DeviceID' type='string'>IDE\CDROM</property>
  </instance>
</wmi>";

		/// <summary>
		/// Set fills in the LOGIN and GUID placeholders, so the first user is the account running
		/// the tests and is a member of Staff only; a second user has no mail, and there are two
		/// groups.
		/// </summary>
		const string DirectoryFile = @"<directory guid='9d8c7b6a-5f4e-4d3c-8b2a-1f0e9d8c7b6a'>
  <user guid='USERGUID' sAMAccountName='LOGIN' cn='Test (User)' mail='user@example.org' password='right'>
    <memberOf>Staff</memberOf>
  </user>
  <user guid='2c3d4e5f-6a7b-4c8d-9e0f-1a2b3c4d5e6f' sAMAccountName='nomail' cn='No Mail' password='x' />
  <group guid='GROUPGUID' sAMAccountName='Staff' cn='Staff' />
  <group guid='OTHERGUID' sAMAccountName='Admins' cn='Admins' />
</directory>";
	}
}
