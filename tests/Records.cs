/*
 * Builds the filled end-user and on-site records the tests share and provides a temporary RSA
 * public key file for code that encrypts while saving. The assembly attribute turns off parallel
 * test runs because tests change process-wide environment variables and write this key file into
 * one shared folder.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using AlvaVia.DataFromEndUser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Builds the records the tests share.
	/// </summary>
	static class Records
	{
		/// <summary>
		/// Runs save with a fresh public key file beside the running program, and returns the
		/// key pair.
		/// </summary>
		public static RSACryptoServiceProvider WithKeyBesideProgram(Action save)
		{
			// Any file already at this path is overwritten here and deleted afterwards.
			string keyPath = Path.Combine(AlvaVia.Constants.LocalStoreDirectory, AlvaVia.Encryption.PublicKeyFileName);
			// A new 1024-bit pair on every call; only the public half, ToXmlString(false), is
			// written, and the caller gets the full pair for decryption.
			RSACryptoServiceProvider key = new RSACryptoServiceProvider(1024);
			File.WriteAllText(keyPath, key.ToXmlString(false));
			try
			{
				save();
			}
			finally
			{
				// Runs even when save throws, so the key file never outlives the call.
				File.Delete(keyPath);
			}
			return key;
		}

		/// <summary>
		/// Sets identity, transaction and additional fields and adds one processor, network
		/// adapter, disk, CD-ROM drive, monitor and printer.
		/// </summary>
		public static AssetData EndUser()
		{
			AssetData data = new AssetData();
			data.UniqueValue = Guid.NewGuid();
			data.CurrentDate = new DateTime(2026, 3, 4, 5, 6, 7);
			// -330 minutes means UTC-05:30.
			data.CurrentUTCOffset = -330;
			data.CurrentUser = "DOMAIN\\jdoe";
			data.CurrentUserEmail = "jdoe@example.org";
			data.CurrentComputer = "DOMAIN\\PC01";
			data.CurrentIPAddress = "127.0.0.1";
			data.TransactionType = AssetData.EnumTransactionType.Audit;
			data.AdditionalData_FirstName = "John";
			data.AdditionalData_LastName = "Doe";
			data.AdditionalData_SiteCode = "S1";
			data.AdditionalData_TicketingTool = "Tool";
			data.IsShared = true;
			data.ExternalReference = "REF-1";
			data.ExtraCheckBox1 = true;
			data.AssetData_Computer.Manufacturer = "Maker";
			data.AssetData_Computer.Model = "Model 7";
			data.AssetData_Computer.SerialNumber = "CSN";
			data.AssetData_Computer.ChassisType = AssetData_Computer.EnumChassisType.Notebook;
			AssetData_Processor cpu = new AssetData_Processor();
			cpu.Model = "CPU"; cpu.Speed = 2400; cpu.L2CacheSize = 512; cpu.ExtClock = 100; cpu.DeviceID = "CPU0";
			data.AssetData_ProcessorList.Add(cpu);
			AssetData_NetworkAdapter nic = new AssetData_NetworkAdapter();
			nic.Model = "NIC"; nic.MACAddress = "00:11:22:33:44:55"; nic.IPAddress = "127.0.0.2";
			data.AssetData_NetworkAdapterList.Add(nic);
			AssetData_DiskDrive disk = new AssetData_DiskDrive();
			disk.Model = "Disk"; disk.SerialNumber = "DSN"; disk.InterfaceType = "IDE"; disk.Size = 500107862016;
			data.AssetData_DiskDriveList.Add(disk);
			AssetData_CDROMDrive cd = new AssetData_CDROMDrive();
			cd.Model = "DVD"; cd.MediaType = "DVD Writer"; cd.DeviceID = "CD0";
			data.AssetData_CDROMDriveList.Add(cd);
			// The monitor gets a four-byte EDID and starts unselected.
			AssetData_Monitor monitor = new AssetData_Monitor("Dell Inc.", "U2412M", "MSN", new byte[] { 0x00, 0xFF, 0x10, 0xAC });
			monitor.IsSelected = false;
			monitor.ExtraField1 = "E1";
			data.AssetData_MonitorList.Add(monitor);
			AssetData_Printer printer = new AssetData_Printer("HP", "LaserJet", "PSN");
			data.AssetData_PrinterList.Add(printer);
			return data;
		}

		/// <summary>
		/// Two items: a monitor with all three extras and the checkbox set, and a network scanner
		/// with empty extras and the checkbox cleared.
		/// </summary>
		public static AlvaVia.DataFromOnSite.AssetData OnSite()
		{
			AlvaVia.DataFromOnSite.AssetData data = new AlvaVia.DataFromOnSite.AssetData();
			data.UniqueValue = Guid.NewGuid();
			data.CurrentDate = new DateTime(2026, 1, 2, 3, 4, 5);
			data.CurrentUTCOffset = 60;
			data.CurrentUser = "DOMAIN\\tech";
			data.TransactionType = AlvaVia.DataFromOnSite.AssetData.EnumTransactionType.RemoveDisposal;
			data.AdditionalData_StockTypeCode = "ST";
			// Arguments run item type, product number, serial number, three extra fields,
			// checkbox, as the reads of PN1, SN1, c and true in the tests show.
			data.AddNewItem(AlvaVia.DataFromOnSite.AssetData.EnumItemType.Monitor, "PN1", "SN1", "a", "b", "c", true);
			data.AddNewItem(AlvaVia.DataFromOnSite.AssetData.EnumItemType.NetworkScanner, "PN2", "SN2", "", "", "", false);
			return data;
		}
	}
}
