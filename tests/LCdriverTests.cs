/*
 * Tests the LCdriver library against the units listed in CYUSB_DEVICES, whose transfers are
 * printed on standard output. Each test builds a Units object before creating a driver, so the
 * driver's constructor sees the listed units, and then compares the printed packets line by line
 * with Take. Parallel runs are off because the environment variable and Console.Out belong to the
 * whole process, so overlapping tests would mix their packets.
 */
using System;
using System.IO;
using System.Linq;
using BrilaNor.LCdriver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Attaches the stand-in units named and collects the packets that they print.
	public class Units : IDisposable
	{
		/// <summary>
		/// The writer in place before redirection, kept so that Dispose can put it back.
		/// </summary>
		private readonly TextWriter _Out = Console.Out;
		private readonly StringWriter _Packets = new StringWriter();

		public Units(string serials)
		{
			Environment.SetEnvironmentVariable("CYUSB_DEVICES", serials);
			// From here on every packet and any other console text goes into _Packets until
			// Dispose.
			Console.SetOut(_Packets);
		}

		// The packets printed since the last call, a line each.
		public string[] Take()
		{
			string text = _Packets.ToString();
			// Clearing the buffer makes each call return only the packets sent after the previous
			// call.
			_Packets.GetStringBuilder().Clear();
			return text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		public void Dispose()
		{
			Console.SetOut(_Out);
			// Clearing the list means a later driver created outside a Units block finds no unit.
			Environment.SetEnvironmentVariable("CYUSB_DEVICES", null);
		}
	}

	public class LCdriverTests
	{
		private static string[] Zeroed(string serial)
		{
			// The packets the driver sends while starting up: DACs 0 to 3 each written with 00 00,
			// then triggers FE 00, each line prefixed with the unit's serial.
			return new[] { "FF 00 00 00", "FF 01 00 00", "FF 02 00 00", "FF 03 00 00", "FE 00" }.Select(p => serial + " " + p).ToArray();
		}

		[Fact]
		public void SeveralUnitsAreEachZeroedAndAddressedByIndex()
		{
			using(Units units = new Units("LC0001 LC0002"))
			{
				LCdriver driver = new LCdriver(true);
				// Both units are zeroed, one after the other, in the order they are listed.
				Assert.Equal(Zeroed("LC0001").Concat(Zeroed("LC0002")), units.Take());
				Assert.Equal(2, driver.NumberOfDevicesConnected);
				Assert.Equal("LC0002", driver.GetSerialNumber(1));

				driver.SetDACVoltage(4.4, 1, 1);
				driver.SetTriggers(true, false, true, false, 0);
				// The triggers packet packs trigger n into bit n-1: true, false, true, false gives
				// 1 + 4 = 05, and the call with index 0 goes to LC0001.
				Assert.Equal(new[] { "LC0002 FF 01 00 40", "LC0001 FE 05" }, units.Take());
				Assert.True(driver.TrigOut1 && !driver.TrigOut2 && driver.TrigOut3 && !driver.TrigOut4);
			}
		}

		[Fact]
		public void OneUnitOnlyTheFirstIsZeroedAndDriven()
		{
			using(Units units = new Units("LC0001 LC0002"))
			{
				LCdriver driver = new LCdriver();
				Assert.Equal(Zeroed("LC0001"), units.Take());

				driver.SetDACVoltage(8.8, 3);
				driver.SetTriggers(false, true, false, true);
				// Here false, true, false, true gives 2 + 8 = 0A, and 8.8 V on DAC 3 is sent as FF
				// 7F.
				Assert.Equal(new[] { "LC0001 FF 03 FF 7F", "LC0001 FE 0A" }, units.Take());
			}
		}

		[Fact]
		public void NoUnitIsReportedByBothConstructors()
		{
			using(new Units(""))
			{
				// Assert.Throws matches the exact type, so a subclass of Exception would fail this
				// check.
				Assert.Equal("Device not connected", Assert.Throws<Exception>(() => new LCdriver(true)).Message);
				Assert.Equal("Device not connected", Assert.Throws<Exception>(() => new LCdriver()).Message);
			}
		}
	}
}
