/*
 * Checks the machine-facing code against a prepared host: a full end-user scan, on-site
 * initialization, user and computer lookups, directory GUID, group and password checks, event-log
 * writing, and site settings read from the ClickOnce activation URI. xUnit creates a new instance
 * for every test, so the constructor's Hosts.Set() runs before each one. NativeGuid and Addresses
 * compute expected values from the real machine. Several tests change process-wide environment
 * variables, which is why test parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using AlvaVia.Classes;
using AlvaVia.DataFromEndUser;
using AlvaVia.Functions;
using Xunit;

namespace Tests
{
	public class HostsTests
	{
		public HostsTests()
		{
			Hosts.Set();
		}

		/// <summary>
		/// Hex of the bytes from Guid.ToByteArray, where the first three groups come out
		/// little-endian: 00112233-4455-6677-8899-aabbccddeeff gives
		/// 33221100554477668899aabbccddeeff.
		/// </summary>
		static string NativeGuid(string guid)
		{
			return string.Concat(new Guid(guid).ToByteArray().Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// All addresses of this host's DNS entry joined with semicolons in resolver order; the
		/// records must report exactly this string, order included.
		/// </summary>
		static string Addresses()
		{
			return string.Join(";", Dns.GetHostEntry(Dns.GetHostName()).AddressList.Select(a => a.ToString()));
		}

		[Fact]
		public void ScansThisComputer()
		{
			AssetData data = new AssetData();
			List<string> steps = new List<string>();
			// Every announced step name is collected, so the assertion below checks both which
			// steps run and their order.
			data.OnScanStepStart += steps.Add;
			data.Initialize();
			// With the second argument false no SystemDevices step runs and the printer list stays
			// empty, while SystemDevicesTests passes true.
			data.LoadData(true, false);

			Assert.Equal(new[] { "General data", "Win32_ComputerSystem", "Win32_BIOS", "Win32_SystemEnclosure", "Win32_Processor",
				"Win32_NetworkAdapterConfiguration", "Win32_PhysicalMedia", "Win32_CDROMDrive", "SystemRegistry" }, steps);
			Assert.NotEqual(Guid.Empty, data.UniqueValue);
			Assert.Equal("T-42", data.ExternalReference);
			Assert.True(data.ExtraCheckBox1);
			Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, data.CurrentUser);
			Assert.Equal("user@example.org", data.CurrentUserEmail);
			Assert.Equal("WORKGROUP\\PC01", data.CurrentComputer);
			Assert.Equal(Addresses(), data.CurrentIPAddress);
			Assert.Equal("Maker Inc.", data.AssetData_Computer.Manufacturer);
			Assert.Equal("Book 14", data.AssetData_Computer.Model);
			Assert.Equal("CSN-1", data.AssetData_Computer.SerialNumber);
			Assert.Equal(AssetData_Computer.EnumChassisType.Notebook, data.AssetData_Computer.ChassisType);
			Assert.Equal(2, data.AssetData_ProcessorList.Count);
			Assert.Equal(4800, data.CPUSpeed);
			Assert.Equal(-1, data.AssetData_ProcessorList[1].L2CacheSize);
			Assert.Equal(1, data.AssetData_NetworkAdapterList.Count);
			Assert.Equal("127.0.0.1", data.AssetData_NetworkAdapterList[0].IPAddress);
			Assert.Equal("Ethernet", data.AssetData_NetworkAdapterList[0].Model);
			Assert.Equal("DSN-1", data.AssetData_DiskDriveList[0].SerialNumber);
			Assert.Equal("DSN-2", data.AssetData_DiskDriveList[1].SerialNumber);
			Assert.Equal(512105932800, data.DiskSize);
			Assert.Equal("DVD-RW", data.AssetData_CDROMDriveList[0].Model);
			// Monitor order is not fixed, so the serials are sorted before comparing and S2 is
			// then picked by serial.
			Assert.Equal(new[] { "S1", "S2" }, data.AssetData_MonitorList.Cast<AssetData_Monitor>().Select(m => m.SerialNumber).OrderBy(s => s));
			AssetData_Monitor lg = data.AssetData_MonitorList.Cast<AssetData_Monitor>().Single(m => m.SerialNumber == "S2");
			Assert.Equal("LG Electronics", lg.Manufacturer);
			Assert.Equal("Flatron", lg.Model);
			Assert.Equal(128, lg.EDID.Length);
			Assert.Equal(0, data.AssetData_PrinterList.Count);
		}

		[Fact]
		public void OnSiteInitializeTakesTheLocalData()
		{
			AlvaVia.DataFromOnSite.AssetData data = new AlvaVia.DataFromOnSite.AssetData();
			data.Initialize();
			Assert.NotEqual(Guid.Empty, data.UniqueValue);
			Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, data.CurrentUser);
			Assert.Equal("WORKGROUP\\PC01", data.CurrentComputer);
			Assert.Equal(Addresses(), data.CurrentIPAddress);
			// The offset is the local zone's offset at CurrentDate in whole minutes, cut to int:
			// UTC+01:00 gives 60, UTC-05:30 gives -330.
			Assert.Equal((int)TimeZone.CurrentTimeZone.GetUtcOffset(data.CurrentDate).TotalMinutes, data.CurrentUTCOffset);
			Assert.True(data.CurrentUTCSpecified);
		}

		[Fact]
		public void GeneralLocalDataReadsTheHosts()
		{
			Assert.Equal("user@example.org", GeneralLocalData.GetCurrentUserEmail());
			Assert.Equal("WORKGROUP\\PC01", GeneralLocalData.GetCompuerName());
			Assert.Equal(Dns.GetHostName(), GeneralLocalData.GetHostName());
			Assert.NotEqual("", GeneralLocalData.GetIPAddress());
			// Once DIRECTORY_FILE is cleared, the e-mail lookup yields an empty string.
			Environment.SetEnvironmentVariable("DIRECTORY_FILE", null);
			Assert.Equal("", GeneralLocalData.GetCurrentUserEmail());
		}

		[Fact]
		public void WindowsSecurityChecksTheDirectory()
		{
			string login = "DOMAIN\\" + Environment.UserName;
			// The DOMAIN\name login and the e-mail form in other letter case resolve to the same
			// entry, while an unknown login and a bare name without domain give an empty string.
			Assert.Equal(NativeGuid(Hosts.UserGuid), WindowsSecurity.GetActiveDirectoryEntryGuid(login));
			Assert.Equal(NativeGuid(Hosts.UserGuid), WindowsSecurity.GetActiveDirectoryEntryGuid("USER@example.org"));
			Assert.Equal("", WindowsSecurity.GetActiveDirectoryEntryGuid("DOMAIN\\nobody"));
			Assert.Equal("", WindowsSecurity.GetActiveDirectoryEntryGuid("Staff"));

			// Membership follows the directory's groups, but Everyone holds even for a login the
			// directory does not know.
			Assert.True(WindowsSecurity.IsWindowsLoginMemeberOfWindowsGroup(login, "DOMAIN\\Staff"));
			Assert.False(WindowsSecurity.IsWindowsLoginMemeberOfWindowsGroup(login, "DOMAIN\\Admins"));
			Assert.False(WindowsSecurity.IsWindowsLoginMemeberOfWindowsGroup("DOMAIN\\nobody", "DOMAIN\\Staff"));
			Assert.True(WindowsSecurity.IsWindowsLoginMemeberOfWindowsGroup("DOMAIN\\nobody", "Everyone"));

			// Both login forms accept the right password; a wrong password or an empty login is
			// rejected.
			Assert.True(WindowsSecurity.IsDomainPasswordValid(login, "right"));
			Assert.True(WindowsSecurity.IsDomainPasswordValid("user@example.org", "right"));
			Assert.False(WindowsSecurity.IsDomainPasswordValid(login, "wrong"));
			Assert.False(WindowsSecurity.IsDomainPasswordValid("", ""));
		}

		[Fact]
		public void EventLogWritesEachType()
		{
			// A fresh folder starts with an empty log, so the entries read back are exactly these
			// three, in write order.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			// The local: prefix makes Mono's EventLog keep logs as files under this folder; the
			// finally block clears the variable again.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
			try
			{
				AlvaVia.Functions.EventLog.WriteEventInfo("info text");
				AlvaVia.Functions.EventLog.WriteEventWarning("warning text");
				AlvaVia.Functions.EventLog.WriteEventError("error text");
				System.Diagnostics.EventLogEntry[] entries = new System.Diagnostics.EventLog("Application").Entries
					.Cast<System.Diagnostics.EventLogEntry>().ToArray();
				Assert.Equal(new[] { "info text", "warning text", "error text" }, entries.Select(e => e.Message));
				Assert.Equal(new EventLogEntryType[] { EventLogEntryType.Information, EventLogEntryType.Warning, EventLogEntryType.Error },
					entries.Select(e => e.EntryType).ToArray());
				Assert.Equal(System.Windows.Forms.Application.ProductName, entries[0].Source);
			}
			finally
			{
				Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
			}
		}

		/// <summary>
		/// Resets the private static fields behind GeneralSettings, strings to empty and value
		/// types to their default (false, Guid.Empty, 0), so the next property read parses the
		/// activation URI again. A renamed field makes GetField return null and the reset throw.
		/// </summary>
		static void ReloadGeneralSettings()
		{
			foreach (string name in new[] { "m_ClickOnceLoaded", "m_WebSiteUrl", "m_WebSiteSid", "m_WebSiteSelectedLanguage" })
			{
				FieldInfo field = typeof(GeneralSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
				field.SetValue(null, field.FieldType == typeof(string) ? "" : Activator.CreateInstance(field.FieldType));
			}
		}

		[Fact]
		public void SiteSettingsComeFromTheActivationUri()
		{
			ReloadGeneralSettings();
			Assert.Equal("http://localhost/site/", GeneralSettings.WebSiteUrl);
			Assert.Equal(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), GeneralSettings.WebSiteSid);
			Assert.Equal(2, GeneralSettings.WebSiteSelectedLanguage);
			Assert.Equal("T-42", ClickOnce.GetQueryParameter("ref"));

			Environment.SetEnvironmentVariable("CLICKONCE_ACTIVATION_URI", "http://localhost/a/b/c/App.application?sid=bad&lang=x");
			ReloadGeneralSettings();
			Assert.Equal(Guid.Empty, GeneralSettings.WebSiteSid);
			Assert.Equal(0, GeneralSettings.WebSiteSelectedLanguage);
			Assert.Equal("http://localhost/a/", GeneralSettings.WebSiteUrl);

			// With no activation URI the URL and the ref parameter become empty and the sid
			// becomes Guid.Empty.
			Environment.SetEnvironmentVariable("CLICKONCE_ACTIVATION_URI", null);
			ReloadGeneralSettings();
			Assert.Equal("", GeneralSettings.WebSiteUrl);
			Assert.Equal("", ClickOnce.GetQueryParameter("ref"));
			Assert.Equal(Guid.Empty, GeneralSettings.WebSiteSid);
		}
	}
}
