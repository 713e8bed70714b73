/*
 * The dialog that Help > About... opens: the program's name and version, and the line about the
 * selected unit that the main window hands in. OK closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorlaRio
{
	public class AboutForm : Form
	{
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.Label DeviceLabel;
		private System.Windows.Forms.Button OkBut;

		/// <summary>
		/// DeviceInfo fills the second label as given, and VersionNo follows "Version " on the
		/// second line of the bold heading.
		/// </summary>
		public AboutForm(string DeviceInfo, string VersionNo)
		{
			// This must run first, since it creates the labels whose Text is set below.
			InitializeComponent();
			VersionLabel.Text = "TorlaRio, BrilaNor LC Driver\r\nVersion " + VersionNo;
			DeviceLabel.Text = DeviceInfo;
		}

		private void InitializeComponent()
		{
			this.VersionLabel = new System.Windows.Forms.Label();
			this.DeviceLabel = new System.Windows.Forms.Label();
			this.OkBut = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// VersionLabel
			// 
			this.VersionLabel.AutoSize = true;
			this.VersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VersionLabel.Location = new System.Drawing.Point(12, 12);
			this.VersionLabel.Name = "VersionLabel";
			// 
			// DeviceLabel
			// 
			this.DeviceLabel.AutoSize = true;
			this.DeviceLabel.Location = new System.Drawing.Point(12, 52);
			this.DeviceLabel.Name = "DeviceLabel";
			// 
			// OkBut
			// 
			this.OkBut.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkBut.Location = new System.Drawing.Point(197, 92);
			this.OkBut.Name = "OkBut";
			this.OkBut.Size = new System.Drawing.Size(75, 23);
			this.OkBut.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.OkBut;
			this.ClientSize = new System.Drawing.Size(284, 127);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.DeviceLabel);
			this.Controls.Add(this.OkBut);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
