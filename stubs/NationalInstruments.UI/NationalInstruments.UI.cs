/*
 * Stand-in for the NI Measurement Studio UI types that TorlaRio uses: a small working replacement on
 * Windows Forms, written from TorlaRio's calls, holding only the members it calls.
 */
using System;

namespace NationalInstruments.UI
{
	public class Range
	{
		private double _Minimum;
		private double _Maximum;

		public Range(double minimum, double maximum)
		{
			_Minimum = minimum;
			_Maximum = maximum;
		}

		public double Minimum { get { return _Minimum; } }
		public double Maximum { get { return _Maximum; } }

		// Rounds to the nearest multiple of interval (when one is set), then keeps the value in range.
		internal double Coerce(double value, double interval)
		{
			if(interval > 0)
			{
				decimal step = (decimal)interval;
				value = (double)(Math.Round((decimal)value / step) * step);
			}
			return Math.Max(_Minimum, Math.Min(_Maximum, value));
		}
	}

	public enum KnobStyle { RaisedWithThumb }

	public class NumericFormatMode
	{
		private int _Digits;

		private NumericFormatMode(int digits) { _Digits = digits; }

		internal int Digits { get { return _Digits; } }

		public static NumericFormatMode CreateSimpleDoubleMode(int digits) { return new NumericFormatMode(digits); }
	}

	public enum NumericOutOfRangeMode { CoerceToRange = 1 }

	[Flags]
	public enum NumericEditInteractionModes { Text = 1, ArrowKeys = 4 }

	public class ScaleDivisions
	{
		public double Interval { get; set; }
	}
}
