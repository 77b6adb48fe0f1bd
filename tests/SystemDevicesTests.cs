/*
 * Feeds device enumeration a tab-separated file named by SETUPAPI_DEVICES and checks how the scan
 * turns its printers into records and how ClassInfo and the dock query read it. Devices rewrites
 * the file and the variable, so each test calls it before looking at devices.
 */
using System;
using System.IO;
using System.Linq;
using AlvaVia.Classes.SystemDevices;
using AlvaVia.DataFromEndUser;
using AlvaVia.Functions;
using Xunit;

namespace Tests
{
	public class SystemDevicesTests
	{
		/// <summary>
		/// Each device line starts with class name, class GUID and a tab, followed by instance id,
		/// friendly name, description, manufacturer, hex capabilities, decimal device type and
		/// parent instance id; a last dock line sets the dock flag.
		/// </summary>
		const string Printer = "Printer\t{4d36e979-e325-11ce-bfc1-08002be10318}\t";
		const string Usb = "USB\t{36fc9e60-c465-11cf-8056-444553540000}\t";

		static void Devices(bool dock)
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".txt");
			File.WriteAllLines(path, new[]
			{
				"# class\tguid\tinstance id\tfriendly name\tdescription\tmanufacturer\tcapabilities\ttype\tparent",
				Printer + "USB\\VID_03F0&PID_1D17\\SN12345\tHP LaserJet 400\tHP LaserJet 400 M401\tHP\t0x14\t24\t",
				Printer + "USB\\VID_04F9&PID_0042&MI_00\\7&1A2B3C&0&0000\t\tBrother HL-2270\tBrother\t0\t24\tUSB\\VID_04F9&PID_0042\\BRO123",
				Printer + "USB\\VID_04B8&PID_0005&MI_01\\7&2B&0&0001\tEpson\tEpson Stylus\tEpson\t0\t24\tUSB\\VID_1234&PID_5678\\HUB1",
				Usb + "USB\\VID_04F9&PID_0042\\BRO123\t\tUSB Composite Device\t(Standard USB Host Controller)\t0x4\t42\t",
				Usb + "USB\\VID_1234&PID_5678\\HUB1\t\tUSB Hub\tGeneric\t0\t42\t",
				dock ? "dock\t1" : "dock\t0",
			});
			Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", path);
		}

		[Fact]
		public void ScanIncludesThePresentPrinters()
		{
			// This class has no constructor, so the host setup runs here.
			Hosts.Set();
			Devices(false);
			AssetData data = new AssetData();
			string last = null;
			data.OnScanStepStart += delegate(string step) { last = step; };
			// With the second argument true the scan ends with a SystemDevices step that fills the
			// printer list.
			data.LoadData(true, true);

			Assert.Equal("SystemDevices", last);
			Assert.Equal(3, data.AssetData_PrinterList.Count);
			Assert.Equal(new[] { "HP LaserJet 400", "Brother HL-2270", "Epson" },
				data.AssetData_PrinterList.Cast<AssetData_Printer>().Select(p => p.Model));
			Assert.Equal(new[] { "HP", "Brother", "Epson" },
				data.AssetData_PrinterList.Cast<AssetData_Printer>().Select(p => p.Manufacturer));
			// HP's serial is the last segment of its instance id; Brother, with an empty friendly
			// name, takes its model from the description and BRO123 from its parent with the same
			// vendor and product ids; Epson's parent hub has other ids, so no serial.
			Assert.Equal(new[] { "SN12345", "BRO123", "" },
				data.AssetData_PrinterList.Cast<AssetData_Printer>().Select(p => p.SerialNumber));
			Assert.True(data.AssetData_PrinterList.ContainsSerialNumber("BRO123"));
			Assert.Equal(2, data.AssetData_MonitorList.Count);
		}

		[Fact]
		public void ClassInfoListsTheDevicesOfAClass()
		{
			Devices(true);
			DeviceInfo[] usb = new ClassInfo("usb").Devices.Cast<DeviceInfo>().ToArray();
			Assert.Equal(new[] { "USB Composite Device", "USB Hub" }, usb.Select(d => d.DeviceName));
			Assert.Equal("(Standard USB Host Controller)", usb[0].Manufacturer);
			Assert.Equal("HUB1", usb[1].SerialNumber);
			Assert.True(usb[0].IsRemovable);
			Assert.False(usb[1].IsRemovable);
			Assert.Equal(API.DeviceType.FILE_DEVICE_BUS_EXTENDER, usb[0].DeviceType);

			DeviceInfo printer = new ClassInfo("Printer").Devices[0];
			// 0x14 reads as Removable | UniqueId and 0x4 alone marks a device removable; type 24
			// is FILE_DEVICE_PRINTER, as 42 is FILE_DEVICE_BUS_EXTENDER.
			Assert.Equal(API.DeviceCapabilities.Removable | API.DeviceCapabilities.UniqueId, printer.Capabilities);
			Assert.Equal(API.DeviceType.FILE_DEVICE_PRINTER, printer.DeviceType);
			Assert.Empty(new ClassInfo("Image").Devices);

			bool present = false;
			// The call returns 0 and reports the dock flag of the current file, so rewriting the
			// file with dock 0 flips the answer.
			Assert.Equal(0, SetupApiDll.CM_Is_Dock_Station_Present(ref present));
			Assert.True(present);
			Devices(false);
			SetupApiDll.CM_Is_Dock_Station_Present(ref present);
			Assert.False(present);
		}
	}
}
