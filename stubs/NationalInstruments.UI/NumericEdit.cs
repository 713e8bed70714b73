/*
 * Stand-in for the NI Measurement Studio numeric field, on Windows Forms' NumericUpDown: the value is
 * a double coerced into Range and to multiples of CoercionInterval, which is also the step of the
 * arrow keys and buttons.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
	public class NumericEdit : NumericUpDown
	{
		private Range _Range = new Range(0, 100);
		private double _CoercionInterval;
		private NumericFormatMode _FormatMode;

		public NumericEdit()
		{
			// A click in the text part counts as a click on the field.
			foreach(TextBox text in Controls.OfType<TextBox>()) { text.Click += (sender, e) => OnClick(e); }
		}

		public NumericOutOfRangeMode OutOfRangeMode { get; set; }

		public NumericFormatMode FormatMode
		{
			get { return _FormatMode; }
			set { _FormatMode = value; DecimalPlaces = value.Digits; }
		}

		public Range Range
		{
			get { return _Range; }
			set { _Range = value; Minimum = (decimal)value.Minimum; Maximum = (decimal)value.Maximum; }
		}

		public double CoercionInterval
		{
			get { return _CoercionInterval; }
			set { _CoercionInterval = value; Increment = (decimal)value; }
		}

		// Text lets the user type a value; ArrowKeys lets the arrow keys step it.
		public NumericEditInteractionModes InteractionMode
		{
			get { return (ReadOnly ? 0 : NumericEditInteractionModes.Text) | (InterceptArrowKeys ? NumericEditInteractionModes.ArrowKeys : 0); }
			set
			{
				ReadOnly = (value & NumericEditInteractionModes.Text) == 0;
				InterceptArrowKeys = (value & NumericEditInteractionModes.ArrowKeys) != 0;
			}
		}

		public new double Value
		{
			get { return (double)base.Value; }
			set { base.Value = (decimal)_Range.Coerce(value, _CoercionInterval); }
		}

		// Typed and stepped values reach base.Value uncoerced; they are coerced here, so ValueChanged
		// is raised once, with the coerced value.
		protected override void OnValueChanged(EventArgs e)
		{
			double coerced = _Range.Coerce(Value, _CoercionInterval);
			if(coerced != Value) { Value = coerced; }
			else { base.OnValueChanged(e); }
		}
	}
}
