/*
 * Stand-in for the NI Measurement Studio knob, on Windows Forms: a drawn dial with a caption, ticks
 * at the major and minor division intervals and a pointer at Value, which the user turns by pressing
 * and dragging the mouse. The value is coerced into Range and to multiples of CoercionInterval.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
	public class Knob : Control, ISupportInitialize
	{
		// The dial sweeps 270 degrees clockwise from the lower left, in GDI+ angles.
		private const float StartAngle = 135;
		private const float SweepAngle = 270;
		private Range _Range = new Range(0, 10);
		private double _Value;
		private ScaleDivisions _MajorDivisions = new ScaleDivisions();
		private ScaleDivisions _MinorDivisions = new ScaleDivisions();

		public event EventHandler ValueChanged;

		public Knob()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

		/// <summary>
		/// Only stored here: ticks always follow the division intervals as set, whereas in
		/// Measurement Studio setting it true makes the knob work out its own division spacing.
		/// </summary>
		public bool AutoDivisionSpacing { get; set; }
		public string Caption { get; set; }
		public Color CaptionBackColor { get; set; }
		public Font CaptionFont { get; set; }
		public Color CaptionForeColor { get; set; }
		public Color DialColor { get; set; }
		public Color PointerColor { get; set; }
		public KnobStyle KnobStyle { get; set; }
		public double CoercionInterval { get; set; }
		public ScaleDivisions MajorDivisions { get { return _MajorDivisions; } }
		public ScaleDivisions MinorDivisions { get { return _MinorDivisions; } }

		public Range Range
		{
			get { return _Range; }
			set { _Range = value; Invalidate(); }
		}

		public double Value
		{
			get { return _Value; }
			set
			{
				double coerced = _Range.Coerce(value, CoercionInterval);
				if(coerced == _Value) { return; }
				_Value = coerced;
				Invalidate();
				if(ValueChanged != null) { ValueChanged(this, EventArgs.Empty); }
			}
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		private int CaptionHeight { get { return (CaptionFont ?? Font).Height + 4; } }
		private PointF Centre { get { return new PointF(Width / 2f, CaptionHeight + (Height - CaptionHeight) / 2f); } }
		private float Radius { get { return Math.Min(Width, Height - CaptionHeight) / 2f - 22; } }

		private float AngleOf(double value)
		{
			return StartAngle + SweepAngle * (float)((value - _Range.Minimum) / (_Range.Maximum - _Range.Minimum));
		}

		private PointF PointAt(float angle, float radius)
		{
			double rad = angle * Math.PI / 180;
			PointF c = Centre;
			return new PointF(c.X + radius * (float)Math.Cos(rad), c.Y + radius * (float)Math.Sin(rad));
		}

		private void DrawTicks(Graphics g, double interval, float length, bool labels)
		{
			if(interval <= 0) { return; }
			using(Pen pen = new Pen(ForeColor))
			{
				for(double v = _Range.Minimum; v <= _Range.Maximum + interval / 1000; v += interval)
				{
					float angle = AngleOf(v);
					g.DrawLine(pen, PointAt(angle, Radius + 2), PointAt(angle, Radius + 2 + length));
					if(!labels) { continue; }
					string text = v.ToString("0.#");
					SizeF size = g.MeasureString(text, Font);
					PointF at = PointAt(angle, Radius + 14);
					g.DrawString(text, Font, Brushes.Black, at.X - size.Width / 2, at.Y - size.Height / 2);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using(SolidBrush back = new SolidBrush(CaptionBackColor))
			using(SolidBrush fore = new SolidBrush(CaptionForeColor))
			using(StringFormat centred = new StringFormat())
			{
				g.FillRectangle(back, 0, 0, Width, CaptionHeight);
				centred.Alignment = StringAlignment.Center;
				g.DrawString(Caption, CaptionFont ?? Font, fore, new RectangleF(0, 2, Width, CaptionHeight), centred);
			}
			if(Radius <= 0) { return; }
			PointF c = Centre;
			float r = Radius;
			using(SolidBrush dial = new SolidBrush(DialColor))
			{
				g.FillEllipse(dial, c.X - r, c.Y - r, 2 * r, 2 * r);
			}
			g.DrawEllipse(SystemPens.ControlLightLight, c.X - r, c.Y - r, 2 * r, 2 * r);
			DrawTicks(g, _MinorDivisions.Interval, 4, false);
			DrawTicks(g, _MajorDivisions.Interval, 8, true);
			float angle = AngleOf(_Value);
			PointF thumb = PointAt(angle, r * 0.7f);
			using(Pen pointer = new Pen(PointerColor, 3))
			using(SolidBrush thumbBrush = new SolidBrush(PointerColor))
			{
				g.DrawLine(pointer, c, PointAt(angle, r * 0.9f));
				g.FillEllipse(thumbBrush, thumb.X - 5, thumb.Y - 5, 10, 10);
			}
		}

		// Turns the pointer towards the mouse; the gap at the bottom of the dial takes the nearer end.
		private void TurnTo(Point p)
		{
			PointF c = Centre;
			double angle = Math.Atan2(p.Y - c.Y, p.X - c.X) * 180 / Math.PI;
			double fromStart = ((angle - StartAngle) % 360 + 360) % 360;
			if(fromStart > SweepAngle) { fromStart = fromStart > (360 + SweepAngle) / 2 ? 0 : SweepAngle; }
			Value = _Range.Minimum + (_Range.Maximum - _Range.Minimum) * fromStart / SweepAngle;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if(e.Button == MouseButtons.Left) { TurnTo(e.Location); }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(e.Button == MouseButtons.Left) { TurnTo(e.Location); }
		}
	}
}
