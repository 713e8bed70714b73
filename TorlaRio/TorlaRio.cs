/*
 * Provides the main window that drives the DAC outputs of one or more connected LC driver units,
 * each output through a knob and a numeric field that mirror each other. The constructor lays out
 * the controls, retries the USB connection until it works or the user cancels, and then copies the
 * device's voltage limit and trigger states into the controls. Knob and field handlers write every
 * change to the device selected in the device list, and two shared flags keep each pair from
 * echoing changes back. Remote channel events move keyboard focus to one output's field, or back
 * to the control the user last clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using BrilaNor.LCdriver;

namespace TorlaRio
{
	/// <summary>
	/// Summary description for TorlaRio.
	/// </summary>
	public class TorlaRio : Form
	{	
		//GUI Variables
		private const string _VersionNo = "1.3.1.1";
		/// <summary>
		/// Holds designer components that Dispose releases along with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private NationalInstruments.UI.WindowsForms.Knob Dac0Knob;
		private NationalInstruments.UI.WindowsForms.Knob Dac1Knob;
		private NationalInstruments.UI.WindowsForms.NumericEdit Dac0NumEdit;
		private NationalInstruments.UI.WindowsForms.NumericEdit Dac1NumEdit;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem HelpMenuItem;
		private System.Windows.Forms.ToolStripMenuItem HelpAboutMenuItem;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox VoltResGroupBox;
		private System.Windows.Forms.RadioButton V1RadBut;
		private System.Windows.Forms.RadioButton mV100RadBut;
		private System.Windows.Forms.RadioButton mV10RadBut;
		private System.Windows.Forms.RadioButton mV1RadBut;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button TrigBut;
		private System.Windows.Forms.CheckBox Trig2Chk;
		private System.Windows.Forms.CheckBox Trig1Chk;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox DeviceSelectionBox;
		private System.Windows.Forms.Label label1;
		private NationalInstruments.UI.WindowsForms.NumericEdit Dac2NumEdit;
		private NationalInstruments.UI.WindowsForms.Knob Dac2Knob;
		private System.Windows.Forms.Label label2;
		private NationalInstruments.UI.WindowsForms.NumericEdit Dac3NumEdit;
		private NationalInstruments.UI.WindowsForms.Knob Dac3Knob;
		private System.Windows.Forms.CheckBox Trig4check;
		private System.Windows.Forms.CheckBox Trig3check;
		
		//Variables
		private BrilaNor.LCdriver.LCdriver _LCdriver;//The LC-Driver
		private AboutForm _About = null;
		/// <summary>
		/// Zero-based index from the device list, passed to every driver call; it stays 0 until the
		/// selection changes.
		/// </summary>
		private int _ActiveDeviceNumber;
		private RemoteChannelCallBack _RemoteChannelCallBack;
		private RemoteChannel _RemChan;
		/// <summary>
		/// Cleared by the knob handler so that the field update it causes does not write to the
		/// device a second time; the field handler sets it back.
		/// </summary>
		private bool _ChangeDacVolt;//This flag is used to not recompute the Dac output value when the knobs are being updated by actual
						    //dac voltage selected via the num edit controls
		private bool _ChangeDacVoltKnob;//This flag is actually used to debounce the callback
		private Point _VoltGroupLoc;//Used to resize 
		private Size _WindowSize;//Used to resize
		/// <summary>
		/// Set by clicks in DacCtrl_Click and read by LastFocus when the remote channel selects no
		/// output.
		/// </summary>
		private SelectedDacFocus _DacFocus;//used to rememebr which is the last selected DAC in the GUI via mouse clicking
		//since keyboard controls do not work along with automatic axis controls with photometer

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)) { components.Dispose();}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorlaRio));
			this.Dac0Knob = new NationalInstruments.UI.WindowsForms.Knob();
			this.Dac1Knob = new NationalInstruments.UI.WindowsForms.Knob();
			this.Dac0NumEdit = new NationalInstruments.UI.WindowsForms.NumericEdit();
			this.Dac1NumEdit = new NationalInstruments.UI.WindowsForms.NumericEdit();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.HelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.HelpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.VoltResGroupBox = new System.Windows.Forms.GroupBox();
			this.V1RadBut = new System.Windows.Forms.RadioButton();
			this.mV100RadBut = new System.Windows.Forms.RadioButton();
			this.mV10RadBut = new System.Windows.Forms.RadioButton();
			this.mV1RadBut = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TrigBut = new System.Windows.Forms.Button();
			this.Trig4check = new System.Windows.Forms.CheckBox();
			this.Trig3check = new System.Windows.Forms.CheckBox();
			this.Trig2Chk = new System.Windows.Forms.CheckBox();
			this.Trig1Chk = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.DeviceSelectionBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Dac2NumEdit = new NationalInstruments.UI.WindowsForms.NumericEdit();
			this.Dac2Knob = new NationalInstruments.UI.WindowsForms.Knob();
			this.label2 = new System.Windows.Forms.Label();
			this.Dac3NumEdit = new NationalInstruments.UI.WindowsForms.NumericEdit();
			this.Dac3Knob = new NationalInstruments.UI.WindowsForms.Knob();
			((System.ComponentModel.ISupportInitialize)(this.Dac0Knob)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac1Knob)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac0NumEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac1NumEdit)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.VoltResGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Dac2NumEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac2Knob)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac3NumEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac3Knob)).BeginInit();
			this.SuspendLayout();
			// 
			// Dac0Knob
			// 
			this.Dac0Knob.AutoDivisionSpacing = false;
			this.Dac0Knob.Caption = "Output 1";
			this.Dac0Knob.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.Dac0Knob.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Dac0Knob.CaptionForeColor = System.Drawing.Color.Black;
			this.Dac0Knob.DialColor = System.Drawing.SystemColors.ControlDark;
			this.Dac0Knob.KnobStyle = NationalInstruments.UI.KnobStyle.RaisedWithThumb;
			this.Dac0Knob.Location = new System.Drawing.Point(12, 111);
			this.Dac0Knob.MajorDivisions.Interval = 1;
			this.Dac0Knob.MinorDivisions.Interval = 0.5;
			this.Dac0Knob.Name = "Dac0Knob";
			this.Dac0Knob.PointerColor = System.Drawing.Color.Black;
			this.Dac0Knob.Range = new NationalInstruments.UI.Range(0, 8.8);
			this.Dac0Knob.Size = new System.Drawing.Size(173, 157);
			this.Dac0Knob.TabIndex = 0;
			this.Dac0Knob.TabStop = false;
			this.Dac0Knob.Click += new System.EventHandler(this.DacCtrl_Click);
			this.Dac0Knob.ValueChanged += new System.EventHandler(this.KnobValueChangeEvt);
			// 
			// Dac1Knob
			// 
			this.Dac1Knob.AutoDivisionSpacing = false;
			this.Dac1Knob.Caption = "Output 2";
			this.Dac1Knob.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.Dac1Knob.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Dac1Knob.CaptionForeColor = System.Drawing.Color.Black;
			this.Dac1Knob.DialColor = System.Drawing.SystemColors.ControlDark;
			this.Dac1Knob.KnobStyle = NationalInstruments.UI.KnobStyle.RaisedWithThumb;
			this.Dac1Knob.Location = new System.Drawing.Point(170, 111);
			this.Dac1Knob.MajorDivisions.Interval = 1;
			this.Dac1Knob.MinorDivisions.Interval = 0.5;
			this.Dac1Knob.Name = "Dac1Knob";
			this.Dac1Knob.PointerColor = System.Drawing.Color.Black;
			this.Dac1Knob.Range = new NationalInstruments.UI.Range(0, 8.8);
			this.Dac1Knob.Size = new System.Drawing.Size(169, 157);
			this.Dac1Knob.TabIndex = 0;
			this.Dac1Knob.TabStop = false;
			this.Dac1Knob.Click += new System.EventHandler(this.DacCtrl_Click);
			this.Dac1Knob.ValueChanged += new System.EventHandler(this.KnobValueChangeEvt);
			// 
			// Dac0NumEdit
			// 
			this.Dac0NumEdit.BackColor = System.Drawing.SystemColors.Control;
			this.Dac0NumEdit.FormatMode = NationalInstruments.UI.NumericFormatMode.CreateSimpleDoubleMode(3);
			this.Dac0NumEdit.Location = new System.Drawing.Point(34, 289);
			this.Dac0NumEdit.Name = "Dac0NumEdit";
			this.Dac0NumEdit.OutOfRangeMode = NationalInstruments.UI.NumericOutOfRangeMode.CoerceToRange;
			this.Dac0NumEdit.Range = new NationalInstruments.UI.Range(0, 8);
			this.Dac0NumEdit.Size = new System.Drawing.Size(120, 20);
			this.Dac0NumEdit.TabIndex = 1;
			this.Dac0NumEdit.ValueChanged += new System.EventHandler(this.DacNumEdit_ValueChanged);
			this.Dac0NumEdit.Click += new System.EventHandler(this.DacCtrl_Click);
			// 
			// Dac1NumEdit
			// 
			this.Dac1NumEdit.BackColor = System.Drawing.SystemColors.Control;
			this.Dac1NumEdit.FormatMode = NationalInstruments.UI.NumericFormatMode.CreateSimpleDoubleMode(3);
			this.Dac1NumEdit.Location = new System.Drawing.Point(203, 289);
			this.Dac1NumEdit.Name = "Dac1NumEdit";
			this.Dac1NumEdit.OutOfRangeMode = NationalInstruments.UI.NumericOutOfRangeMode.CoerceToRange;
			this.Dac1NumEdit.Range = new NationalInstruments.UI.Range(0, 8);
			this.Dac1NumEdit.Size = new System.Drawing.Size(120, 20);
			this.Dac1NumEdit.TabIndex = 1;
			this.Dac1NumEdit.ValueChanged += new System.EventHandler(this.DacNumEdit_ValueChanged);
			this.Dac1NumEdit.Click += new System.EventHandler(this.DacCtrl_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HelpMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(685, 24);
			this.menuStrip1.TabIndex = 3;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// HelpMenuItem
			// 
			this.HelpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HelpAboutMenuItem});
			this.HelpMenuItem.Name = "HelpMenuItem";
			this.HelpMenuItem.Size = new System.Drawing.Size(44, 20);
			this.HelpMenuItem.Text = "Help";
			// 
			// HelpAboutMenuItem
			// 
			this.HelpAboutMenuItem.Name = "HelpAboutMenuItem";
			this.HelpAboutMenuItem.Size = new System.Drawing.Size(116, 22);
			this.HelpAboutMenuItem.Text = "About...";
			this.HelpAboutMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(31, 273);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(97, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "Fine Adjustment";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(200, 273);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(97, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Fine Adjustment";
			// 
			// VoltResGroupBox
			// 
			this.VoltResGroupBox.Controls.Add(this.V1RadBut);
			this.VoltResGroupBox.Controls.Add(this.mV100RadBut);
			this.VoltResGroupBox.Controls.Add(this.mV10RadBut);
			this.VoltResGroupBox.Controls.Add(this.mV1RadBut);
			this.VoltResGroupBox.Location = new System.Drawing.Point(12, 340);
			this.VoltResGroupBox.Name = "VoltResGroupBox";
			this.VoltResGroupBox.Size = new System.Drawing.Size(354, 47);
			this.VoltResGroupBox.TabIndex = 7;
			this.VoltResGroupBox.TabStop = false;
			this.VoltResGroupBox.Text = "Voltage Resolution";
			// 
			// V1RadBut
			// 
			this.V1RadBut.AutoSize = true;
			this.V1RadBut.Location = new System.Drawing.Point(277, 19);
			this.V1RadBut.Name = "V1RadBut";
			this.V1RadBut.Size = new System.Drawing.Size(41, 17);
			this.V1RadBut.TabIndex = 8;
			this.V1RadBut.Text = "1 V";
			this.V1RadBut.UseVisualStyleBackColor = true;
			this.V1RadBut.Click += new System.EventHandler(this.VoltResRadBut_Click);
			// 
			// mV100RadBut
			// 
			this.mV100RadBut.AutoSize = true;
			this.mV100RadBut.Location = new System.Drawing.Point(184, 19);
			this.mV100RadBut.Name = "mV100RadBut";
			this.mV100RadBut.Size = new System.Drawing.Size(61, 17);
			this.mV100RadBut.TabIndex = 8;
			this.mV100RadBut.Text = "100 mV";
			this.mV100RadBut.UseVisualStyleBackColor = true;
			this.mV100RadBut.Click += new System.EventHandler(this.VoltResRadBut_Click);
			// 
			// mV10RadBut
			// 
			this.mV10RadBut.AutoSize = true;
			this.mV10RadBut.Location = new System.Drawing.Point(97, 19);
			this.mV10RadBut.Name = "mV10RadBut";
			this.mV10RadBut.Size = new System.Drawing.Size(55, 17);
			this.mV10RadBut.TabIndex = 8;
			this.mV10RadBut.Text = "10 mV";
			this.mV10RadBut.UseVisualStyleBackColor = true;
			this.mV10RadBut.Click += new System.EventHandler(this.VoltResRadBut_Click);
			// 
			// mV1RadBut
			// 
			this.mV1RadBut.AutoSize = true;
			this.mV1RadBut.Checked = true;
			this.mV1RadBut.Location = new System.Drawing.Point(16, 19);
			this.mV1RadBut.Name = "mV1RadBut";
			this.mV1RadBut.Size = new System.Drawing.Size(49, 17);
			this.mV1RadBut.TabIndex = 8;
			this.mV1RadBut.TabStop = true;
			this.mV1RadBut.Text = "1 mV";
			this.mV1RadBut.UseVisualStyleBackColor = true;
			this.mV1RadBut.Click += new System.EventHandler(this.VoltResRadBut_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TrigBut);
			this.groupBox1.Controls.Add(this.Trig4check);
			this.groupBox1.Controls.Add(this.Trig3check);
			this.groupBox1.Controls.Add(this.Trig2Chk);
			this.groupBox1.Controls.Add(this.Trig1Chk);
			this.groupBox1.Location = new System.Drawing.Point(12, 393);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(639, 47);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Triggers";
			// 
			// TrigBut
			// 
			this.TrigBut.Location = new System.Drawing.Point(548, 15);
			this.TrigBut.Name = "TrigBut";
			this.TrigBut.Size = new System.Drawing.Size(75, 23);
			this.TrigBut.TabIndex = 2;
			this.TrigBut.Text = "Update";
			this.TrigBut.UseVisualStyleBackColor = true;
			this.TrigBut.Click += new System.EventHandler(this.TrigBut_Click);
			// 
			// Trig4check
			// 
			this.Trig4check.AutoSize = true;
			this.Trig4check.Location = new System.Drawing.Point(360, 19);
			this.Trig4check.Name = "Trig4check";
			this.Trig4check.Size = new System.Drawing.Size(108, 17);
			this.Trig4check.TabIndex = 1;
			this.Trig4check.Text = "External on Out 4";
			this.Trig4check.UseVisualStyleBackColor = true;
			// 
			// Trig3check
			// 
			this.Trig3check.AutoSize = true;
			this.Trig3check.Location = new System.Drawing.Point(246, 19);
			this.Trig3check.Name = "Trig3check";
			this.Trig3check.Size = new System.Drawing.Size(108, 17);
			this.Trig3check.TabIndex = 1;
			this.Trig3check.Text = "External on Out 3";
			this.Trig3check.UseVisualStyleBackColor = true;
			// 
			// Trig2Chk
			// 
			this.Trig2Chk.AutoSize = true;
			this.Trig2Chk.Location = new System.Drawing.Point(130, 19);
			this.Trig2Chk.Name = "Trig2Chk";
			this.Trig2Chk.Size = new System.Drawing.Size(108, 17);
			this.Trig2Chk.TabIndex = 1;
			this.Trig2Chk.Text = "External on Out 2";
			this.Trig2Chk.UseVisualStyleBackColor = true;
			// 
			// Trig1Chk
			// 
			this.Trig1Chk.AutoSize = true;
			this.Trig1Chk.Location = new System.Drawing.Point(16, 19);
			this.Trig1Chk.Name = "Trig1Chk";
			this.Trig1Chk.Size = new System.Drawing.Size(108, 17);
			this.Trig1Chk.TabIndex = 0;
			this.Trig1Chk.Text = "External on Out 1";
			this.Trig1Chk.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.DeviceSelectionBox);
			this.groupBox2.Location = new System.Drawing.Point(12, 40);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(179, 47);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Device Selection";
			// 
			// DeviceSelectionBox
			// 
			this.DeviceSelectionBox.FormattingEnabled = true;
			this.DeviceSelectionBox.Location = new System.Drawing.Point(6, 19);
			this.DeviceSelectionBox.Name = "DeviceSelectionBox";
			this.DeviceSelectionBox.Size = new System.Drawing.Size(136, 21);
			this.DeviceSelectionBox.TabIndex = 0;
			this.DeviceSelectionBox.SelectedIndexChanged += new System.EventHandler(this.DeviceSelectionBox_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(365, 273);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(97, 13);
			this.label1.TabIndex = 13;
			this.label1.Text = "Fine Adjustment";
			// 
			// Dac2NumEdit
			// 
			this.Dac2NumEdit.BackColor = System.Drawing.SystemColors.Control;
			this.Dac2NumEdit.FormatMode = NationalInstruments.UI.NumericFormatMode.CreateSimpleDoubleMode(3);
			this.Dac2NumEdit.Location = new System.Drawing.Point(368, 289);
			this.Dac2NumEdit.Name = "Dac2NumEdit";
			this.Dac2NumEdit.OutOfRangeMode = NationalInstruments.UI.NumericOutOfRangeMode.CoerceToRange;
			this.Dac2NumEdit.Range = new NationalInstruments.UI.Range(0, 8);
			this.Dac2NumEdit.Size = new System.Drawing.Size(120, 20);
			this.Dac2NumEdit.TabIndex = 12;
			this.Dac2NumEdit.ValueChanged += new System.EventHandler(this.DacNumEdit_ValueChanged);
			this.Dac2NumEdit.Click += new System.EventHandler(this.DacCtrl_Click);
			// 
			// Dac2Knob
			// 
			this.Dac2Knob.AutoDivisionSpacing = false;
			this.Dac2Knob.Caption = "Output 3";
			this.Dac2Knob.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.Dac2Knob.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Dac2Knob.CaptionForeColor = System.Drawing.Color.Black;
			this.Dac2Knob.DialColor = System.Drawing.SystemColors.ControlDark;
			this.Dac2Knob.KnobStyle = NationalInstruments.UI.KnobStyle.RaisedWithThumb;
			this.Dac2Knob.Location = new System.Drawing.Point(345, 111);
			this.Dac2Knob.MajorDivisions.Interval = 1;
			this.Dac2Knob.MinorDivisions.Interval = 0.5;
			this.Dac2Knob.Name = "Dac2Knob";
			this.Dac2Knob.PointerColor = System.Drawing.Color.Black;
			this.Dac2Knob.Range = new NationalInstruments.UI.Range(0, 8.8);
			this.Dac2Knob.Size = new System.Drawing.Size(149, 157);
			this.Dac2Knob.TabIndex = 11;
			this.Dac2Knob.TabStop = false;
			this.Dac2Knob.Click += new System.EventHandler(this.DacCtrl_Click);
			this.Dac2Knob.ValueChanged += new System.EventHandler(this.KnobValueChangeEvt);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(538, 273);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(97, 13);
			this.label2.TabIndex = 16;
			this.label2.Text = "Fine Adjustment";
			// 
			// Dac3NumEdit
			// 
			this.Dac3NumEdit.BackColor = System.Drawing.SystemColors.Control;
			this.Dac3NumEdit.FormatMode = NationalInstruments.UI.NumericFormatMode.CreateSimpleDoubleMode(3);
			this.Dac3NumEdit.Location = new System.Drawing.Point(541, 289);
			this.Dac3NumEdit.Name = "Dac3NumEdit";
			this.Dac3NumEdit.OutOfRangeMode = NationalInstruments.UI.NumericOutOfRangeMode.CoerceToRange;
			this.Dac3NumEdit.Range = new NationalInstruments.UI.Range(0, 8);
			this.Dac3NumEdit.Size = new System.Drawing.Size(120, 20);
			this.Dac3NumEdit.TabIndex = 15;
			this.Dac3NumEdit.ValueChanged += new System.EventHandler(this.DacNumEdit_ValueChanged);
			this.Dac3NumEdit.Click += new System.EventHandler(this.DacCtrl_Click);
			// 
			// Dac3Knob
			// 
			this.Dac3Knob.AutoDivisionSpacing = false;
			this.Dac3Knob.Caption = "Output 4";
			this.Dac3Knob.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.Dac3Knob.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Dac3Knob.CaptionForeColor = System.Drawing.Color.Black;
			this.Dac3Knob.DialColor = System.Drawing.SystemColors.ControlDark;
			this.Dac3Knob.KnobStyle = NationalInstruments.UI.KnobStyle.RaisedWithThumb;
			this.Dac3Knob.Location = new System.Drawing.Point(509, 113);
			this.Dac3Knob.MajorDivisions.Interval = 1;
			this.Dac3Knob.MinorDivisions.Interval = 0.5;
			this.Dac3Knob.Name = "Dac3Knob";
			this.Dac3Knob.PointerColor = System.Drawing.Color.Black;
			this.Dac3Knob.Range = new NationalInstruments.UI.Range(0, 8.8);
			this.Dac3Knob.Size = new System.Drawing.Size(142, 157);
			this.Dac3Knob.TabIndex = 14;
			this.Dac3Knob.TabStop = false;
			this.Dac3Knob.Click += new System.EventHandler(this.DacCtrl_Click);
			this.Dac3Knob.ValueChanged += new System.EventHandler(this.KnobValueChangeEvt);
			// 
			// TorlaRio
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(685, 452);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Dac3NumEdit);
			this.Controls.Add(this.Dac3Knob);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Dac2NumEdit);
			this.Controls.Add(this.Dac2Knob);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.VoltResGroupBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Dac1NumEdit);
			this.Controls.Add(this.Dac0NumEdit);
			this.Controls.Add(this.Dac1Knob);
			this.Controls.Add(this.Dac0Knob);
			this.Controls.Add(this.menuStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "TorlaRio";
			this.Text = "BrilaNor LC Driver";
			((System.ComponentModel.ISupportInitialize)(this.Dac0Knob)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac1Knob)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac0NumEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac1NumEdit)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.VoltResGroupBox.ResumeLayout(false);
			this.VoltResGroupBox.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Dac2NumEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac2Knob)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac3NumEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Dac3Knob)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Loops until the driver constructor succeeds; each failure shows the exception message as
		/// the caption with Retry and Cancel buttons.
		/// </summary>
		private void ConnectDevice()
		{
			bool Connected = false;
			while(!Connected)
			{
				try
				{
					_LCdriver = new BrilaNor.LCdriver.LCdriver(true);
					Connected = true;
				}
				catch(Exception e)
				{
					if(MessageBox.Show("Please connect the LC Driver to the USB port", e.Message, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
					{
						// Cancel ends the whole process with exit code 0, so the constructor never
						// returns without a driver.
						Connected = true; System.Environment.Exit(0);
					}
				}//End of try catch
			}//End of while
		}

		/// <summary>
		/// Requires _LCdriver from ConnectDevice and the controls from InitializeComponent, which
		/// is why the constructor calls it last.
		/// </summary>
		private void InitialiseMembers()
		{
			// Delegate that RemoteOutput_Event passes to Invoke so that AutomaticOutput runs on
			// the UI thread.
			_RemoteChannelCallBack = new RemoteChannelCallBack(this.AutomaticOutput);
			_RemChan 						= new RemoteChannel(new EventHandler(this.RemoteOutput_Event));
			_RemChan.Channel = SelectedOutputs.None;
			// Setting Checked in code raises no Click event, so VoltResRadBut_Click is called here
			// to give all eight controls the 1 V step that is shown.
			V1RadBut.Checked = true;
			VoltResRadBut_Click(V1RadBut, EventArgs.Empty);
			_ChangeDacVolt = true;
			_ChangeDacVoltKnob = true;

			// Set Ranges
			Range Rnge = new Range(0,_LCdriver.MaxVoltage);
			// All four knobs and all four fields take the device limit.
			Dac0Knob.Range = Rnge;
			Dac1Knob.Range = Rnge;
			Dac2Knob.Range = Rnge;
			Dac3Knob.Range = Rnge;
			Dac0NumEdit.Range = Rnge;
			Dac1NumEdit.Range = Rnge;
			Dac2NumEdit.Range = Rnge;
			Dac3NumEdit.Range = Rnge;
			
			//Store for resizing
			_VoltGroupLoc = new Point(this.VoltResGroupBox.Location.X,this.VoltResGroupBox.Location.Y);
			_WindowSize = new Size(this.Size.Width, this.Size.Height);

			//Channel selection
			_RemChan.Channel = SelectedOutputs.None;
			
			//Update Triggers
			Trig1Chk.Checked = _LCdriver.TrigOut1;
			Trig2Chk.Checked = _LCdriver.TrigOut2;
			Trig3check.Checked = _LCdriver.TrigOut3;
			Trig4check.Checked = _LCdriver.TrigOut4;
			DeviceSelectionBox.Items.Clear();
			// Adds one entry per reported unit with a one-based label, so with three units "Device
			// 2" sits at index 1, and index 1 is the device number used.
			for(int k=0;k<_LCdriver.NumberOfDevicesConnected; k++)
			{
				DeviceSelectionBox.Items.Add("Device " + Convert.ToString(k+1));
			}
			// This raises SelectedIndexChanged, which sets the active device to 0; if no units are
			// reported the list is empty and this assignment throws.
			DeviceSelectionBox.SelectedIndex=0;
		}

		/// <summary>
		/// The remote channel may raise this off the UI thread; Invoke blocks until the UI thread
		/// has run AutomaticOutput.
		/// </summary>
		private void RemoteOutput_Event(object sender, EventArgs args)
		{
			if(Dac0Knob.InvokeRequired)
			{
				this.Invoke( _RemoteChannelCallBack );
			}//End of if
			else
			{
				AutomaticOutput();
			}//End of else if
		}
		/// <summary>
		/// Each control is tested separately, and a value matching no control leaves focus
		/// unchanged.
		/// </summary>
		private void LastFocus()
		{
		if(_DacFocus == SelectedDacFocus.Knob0)
			{Dac0Knob.Focus();}
		if(_DacFocus == SelectedDacFocus.Knob1)
			{Dac1Knob.Focus();}
		if(_DacFocus == SelectedDacFocus.Knob2)
			{Dac2Knob.Focus();}
		if(_DacFocus == SelectedDacFocus.Knob3)
			{Dac3Knob.Focus();}
		if(_DacFocus == SelectedDacFocus.NumEdt0)
			{Dac0NumEdit.Focus();}
		if(_DacFocus == SelectedDacFocus.NumEdt1)
			{Dac1NumEdit.Focus();}
		if(_DacFocus == SelectedDacFocus.NumEdt2)
			{Dac2NumEdit.Focus();}
		if(_DacFocus == SelectedDacFocus.NumEdt3)
			{Dac3NumEdit.Focus();}
		}
		/// <summary>
		/// For Output1 to Output4, the chosen output's field gets interaction mode ArrowKeys and the
		/// other three get mode Text, then the chosen field takes focus; None restores the last clicked
		/// control, and any other value does nothing.
		/// </summary>
		private void AutomaticOutput()
		{
			switch(_RemChan.Channel)
			{
				case SelectedOutputs.Output1:
					Dac0NumEdit.InteractionMode = NumericEditInteractionModes.ArrowKeys;
					Dac1NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac2NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac3NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac0NumEdit.Focus();
					break;
				case SelectedOutputs.Output2:
					Dac1NumEdit.InteractionMode = NumericEditInteractionModes.ArrowKeys;
					Dac0NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac2NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac3NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac1NumEdit.Focus();
					break;
				case SelectedOutputs.Output3:
					Dac2NumEdit.InteractionMode = NumericEditInteractionModes.ArrowKeys;
					Dac1NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac3NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac0NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac2NumEdit.Focus();
					break;
				case SelectedOutputs.Output4:
					Dac3NumEdit.InteractionMode = NumericEditInteractionModes.ArrowKeys;
					Dac0NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac1NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac2NumEdit.InteractionMode = NumericEditInteractionModes.Text;
					Dac3NumEdit.Focus();
					break;
				case SelectedOutputs.None:
					LastFocus();
					break;
			}//End of out channel switch
		}
		#region Main
		/// <summary>
		/// The order is fixed: controls first, then the device connection, then the settings read
		/// from the device.
		/// </summary>
		public TorlaRio()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Code
			ConnectDevice();
			InitialiseMembers();
		}
		private void HelpAboutMenuItem_Click(object sender, EventArgs e)
		{
			// Builds a new About form on each click, showing the serial number of the active
			// device.
			_About = new AboutForm("Device Serial Number: \r\n" + _LCdriver.GetSerialNumber(_ActiveDeviceNumber), _VersionNo);
			_About.ShowDialog();
			_About.Dispose();
		}

		/// <summary>
		/// The radio buttons share one group, so only one branch runs and all eight controls get
		/// the same step; with 100 mV, entries are coerced to multiples of 0.1.
		/// </summary>
		private void VoltResRadBut_Click(object sender, EventArgs e)
		{
			if(mV1RadBut.Checked)
			{
				Dac0NumEdit.CoercionInterval = 0.001;
				Dac1NumEdit.CoercionInterval = 0.001;
				Dac0Knob.CoercionInterval = 0.001;
				Dac1Knob.CoercionInterval = 0.001;
				Dac2NumEdit.CoercionInterval = 0.001;
				Dac3NumEdit.CoercionInterval = 0.001;
				Dac2Knob.CoercionInterval = 0.001;
				Dac3Knob.CoercionInterval = 0.001;
			}//End of if
			if(mV10RadBut.Checked)
			{
				Dac0NumEdit.CoercionInterval = 0.01;
				Dac1NumEdit.CoercionInterval = 0.01;
				Dac0Knob.CoercionInterval = 0.01;
				Dac1Knob.CoercionInterval = 0.01;
				Dac2NumEdit.CoercionInterval = 0.01;
				Dac3NumEdit.CoercionInterval = 0.01;
				Dac2Knob.CoercionInterval = 0.01;
				Dac3Knob.CoercionInterval = 0.01;
			}//End of if
			if(mV100RadBut.Checked)
			{
				Dac0NumEdit.CoercionInterval = 0.1;
				Dac1NumEdit.CoercionInterval = 0.1;
				Dac0Knob.CoercionInterval = 0.1;
				Dac1Knob.CoercionInterval = 0.1;
				Dac2NumEdit.CoercionInterval = 0.1;
				Dac3NumEdit.CoercionInterval = 0.1;
				Dac2Knob.CoercionInterval = 0.1;
				Dac3Knob.CoercionInterval = 0.1;
			}//End of if
			if(V1RadBut.Checked)
			{
				Dac0NumEdit.CoercionInterval = 1;
				Dac1NumEdit.CoercionInterval = 1;
				Dac0Knob.CoercionInterval = 1;
				Dac1Knob.CoercionInterval = 1;
				Dac2NumEdit.CoercionInterval = 1;
				Dac3NumEdit.CoercionInterval = 1;
				Dac2Knob.CoercionInterval = 1;
				Dac3Knob.CoercionInterval = 1;

			}//End of if
			_RemChan.RefreshRemote(this,new System.EventArgs() );
		}

		/// <summary>
		/// Runs for any of the four knobs and identifies the output by comparing the sender.
		/// </summary>
		private void KnobValueChangeEvt(object sender, EventArgs e)
		{
			if(_ChangeDacVoltKnob)
			{
				_ChangeDacVolt = false;
				if(sender.Equals(Dac0Knob))
				{
					// Setting the field raises its ValueChanged, which sees _ChangeDacVolt false,
					// skips the device write, and sets the flag true again.
					Dac0NumEdit.Value = Dac0Knob.Value;
					_LCdriver.SetDACVoltage(Dac0Knob.Value, 0, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac1Knob))
				{
					Dac1NumEdit.Value = Dac1Knob.Value;
					_LCdriver.SetDACVoltage(Dac1Knob.Value, 1, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac2Knob))
				{
					Dac2NumEdit.Value = Dac2Knob.Value;
					_LCdriver.SetDACVoltage(Dac2Knob.Value, 2, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac3Knob))
				{
					Dac3NumEdit.Value = Dac3Knob.Value;
					_LCdriver.SetDACVoltage(Dac3Knob.Value, 3, _ActiveDeviceNumber);
				}//End of if
			}//End of if
			// Sets the flag back for the next event, including when this call was an echo from the
			// field handler.
			_ChangeDacVoltKnob = true;
		}

		/// <summary>
		/// Shared by all four fields; it clamps the value, mirrors it to the matching knob and
		/// writes it once to the device.
		/// </summary>
		private void DacNumEdit_ValueChanged(object sender, EventArgs e)
		{
			if(_ChangeDacVolt)
			{
				_ChangeDacVoltKnob = false;
				NumericEdit NumEdt = (NumericEdit)sender;
				// Clamps to 0 through MaxVoltage, so with a maximum of 8, an entry of 9.5 becomes
				// 8 before it is sent.
				if(NumEdt.Value < 0)
				{
					NumEdt.Value = 0;
				}

				if(NumEdt.Value>_LCdriver.MaxVoltage)
				{
					NumEdt.Value = _LCdriver.MaxVoltage;
				}
				if(sender.Equals(Dac0NumEdit))
				{
					// Setting the knob raises KnobValueChangeEvt, which skips its write because
					// _ChangeDacVoltKnob is false and then sets that flag back to true.
					Dac0Knob.Value = NumEdt.Value;
					_LCdriver.SetDACVoltage(NumEdt.Value, 0, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac1NumEdit))
				{
					Dac1Knob.Value = NumEdt.Value;
					_LCdriver.SetDACVoltage(NumEdt.Value, 1, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac2NumEdit))
				{
					Dac2Knob.Value = NumEdt.Value;
					_LCdriver.SetDACVoltage(NumEdt.Value, 2, _ActiveDeviceNumber);
				}//End of if
				
				if(sender.Equals(Dac3NumEdit))
				{
					Dac3Knob.Value = NumEdt.Value;
					_LCdriver.SetDACVoltage(NumEdt.Value, 3, _ActiveDeviceNumber);
				}//End of if
			}//End of if
			_ChangeDacVolt = true;
		}

		/// <summary>
		/// Records which of the eight controls was clicked last so that LastFocus can return to it.
		/// </summary>
		private void DacCtrl_Click(object sender, EventArgs e)
		{
			if(sender == Dac0Knob)
				{_DacFocus = SelectedDacFocus.Knob0;}
			if(sender == Dac1Knob)
				{_DacFocus = SelectedDacFocus.Knob1;}
			if(sender == Dac0NumEdit)
				{_DacFocus = SelectedDacFocus.NumEdt0;}
			if(sender == Dac1NumEdit)
				{_DacFocus = SelectedDacFocus.NumEdt1;}
			if(sender == Dac2Knob)
				{_DacFocus = SelectedDacFocus.Knob2;}
			if(sender == Dac3Knob)
				{_DacFocus = SelectedDacFocus.Knob3;}
			if(sender == Dac2NumEdit)
				{_DacFocus = SelectedDacFocus.NumEdt2;}
			if(sender == Dac3NumEdit)
				{_DacFocus = SelectedDacFocus.NumEdt3;}
		}
		#endregion

		private void TrigBut_Click(object sender, EventArgs e)
		{
			// The check boxes have no handlers of their own, so trigger changes reach the device
			// only when this button is pressed.
			_LCdriver.SetTriggers(Trig1Chk.Checked, Trig2Chk.Checked, Trig3check.Checked, Trig4check.Checked, _ActiveDeviceNumber);
			// Reads back the driver's trigger states so the boxes show what the driver reports
			// rather than what was requested.
			Trig1Chk.Checked = _LCdriver.TrigOut1;
			Trig2Chk.Checked = _LCdriver.TrigOut2;
			Trig3check.Checked = _LCdriver.TrigOut3;
			Trig4check.Checked = _LCdriver.TrigOut4;
		}

		private void DeviceSelectionBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			_ActiveDeviceNumber = DeviceSelectionBox.SelectedIndex;
		}
	}
}
