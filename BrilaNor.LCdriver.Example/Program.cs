/*
 * Example caller of the single-unit calls of the LCdriver library: it opens the first unit found,
 * sets one DAC output and the four triggers, and prints what it set.
 * Usage: Example.exe <DAC 0-3> <volts> <trigger 1> <trigger 2> <trigger 3> <trigger 4>, each trigger 0 or 1.
 */
using System;
using System.Globalization;

namespace BrilaNor.LCdriver.Example
{
	class Program
	{
		static int Main(string[] args)
		{
			LCdriver driver;
			try
			{
				driver = new LCdriver();
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			byte dac = Convert.ToByte(args[0]);
			double volts = Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
			driver.SetDACVoltage(volts, dac);
			driver.SetTriggers(args[2] == "1", args[3] == "1", args[4] == "1", args[5] == "1");
			Console.WriteLine("DAC " + dac + " set to " + volts.ToString(CultureInfo.InvariantCulture) + " V; triggers "
				+ driver.TrigOut1 + " " + driver.TrigOut2 + " " + driver.TrigOut3 + " " + driver.TrigOut4);
			return 0;
		}
	}
}
