/*
 * Stand-in for the Cypress CyUSB library and the LC driver units behind it; no unit is emulated.
 * The attached units are the serial numbers listed, space-separated, in the environment variable
 * CYUSB_DEVICES. Every transfer is printed on standard output as the unit's serial number followed
 * by the bytes in hex.
 */
using System;
using System.Collections.Generic;

namespace CyUSB
{
	public static class CyConst
	{
		public const byte DEVICES_CYUSB = 1;
	}

	public class USBDeviceList
	{
		private List<CyUSBDevice> _Devices = new List<CyUSBDevice>();

		public USBDeviceList(byte deviceMask)
		{
			string serials = Environment.GetEnvironmentVariable("CYUSB_DEVICES") ?? "";
			foreach(string serial in serials.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries))
			{
				_Devices.Add(new CyUSBDevice(serial));
			}
		}

		public int Count { get { return _Devices.Count; } }
		public CyUSBDevice this[int index] { get { return _Devices[index]; } }
	}

	public class CyUSBDevice
	{
		private string _SerialNumber;
		private CyUSBEndPoint _InterruptOutEndPt;

		public CyUSBDevice(string serialNumber)
		{
			_SerialNumber = serialNumber;
			_InterruptOutEndPt = new CyUSBEndPoint(this);
		}

		public string SerialNumber { get { return _SerialNumber; } }
		public CyUSBEndPoint InterruptOutEndPt { get { return _InterruptOutEndPt; } }
	}

	public class CyUSBEndPoint
	{
		private CyUSBDevice _Device;

		public CyUSBEndPoint(CyUSBDevice device) { _Device = device; }

		public bool XferData(ref byte[] buf, ref int len)
		{
			Console.WriteLine(_Device.SerialNumber + " " + BitConverter.ToString(buf, 0, len).Replace('-', ' '));
			return true;
		}
	}
}
