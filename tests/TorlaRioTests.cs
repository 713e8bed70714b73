/*
 * Tests the TorlaRio main window with units LC0001 and LC0002 listed. Window creates the unit list
 * before the form, shows the form and finds its controls by name at any depth. Most tests first
 * discard the start-up packets with Take. They then set a control's value, click a control or set
 * the remote channel, and compare the packets sent and the states of the other controls. The About
 * test and the remote-channel test keep the window's messages running while a modal dialog or a
 * call on another thread completes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading.Tasks;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using TorlaRio;
using Xunit;

namespace Tests
{
	// The main window shown with two stand-in units attached, its controls found by their names.
	public class Window : IDisposable
	{
		/// <summary>
		/// Field initializers run in order, so CYUSB_DEVICES is set before the form's constructor
		/// opens the units.
		/// </summary>
		public readonly Units Units = new Units("LC0001 LC0002");
		public readonly global::TorlaRio.TorlaRio Form = new global::TorlaRio.TorlaRio();

		public Window()
		{
			Form.Show();
		}

		public T Find<T>(string name) where T : class
		{
			// The search covers nested controls; an unknown name throws on [0], and a control of
			// another type gives null.
			return Form.Controls.Find(name, true)[0] as T;
		}

		public void Dispose()
		{
			// The form goes first, so anything it prints while closing is still captured before
			// Units restores the console.
			Form.Dispose();
			Units.Dispose();
		}
	}

	public class TorlaRioTests
	{
		[Fact]
		public void StartZeroesEveryUnitAndListsThem()
		{
			using(Window w = new Window())
			{
				// Ten packets means five start-up packets for each of the two units.
				Assert.Equal(10, w.Units.Take().Length);
				ComboBox devices = w.Find<ComboBox>("DeviceSelectionBox");
				Assert.Equal(new object[] { "Device 1", "Device 2" }, devices.Items.Cast<object>());
				Assert.Equal(0, devices.SelectedIndex);
				Assert.Equal(8.8, w.Find<NumericEdit>("Dac3NumEdit").Range.Maximum);
				Assert.False(w.Find<CheckBox>("Trig1Chk").Checked);
			}
		}

		[Fact]
		public void FieldValueIsClampedMirroredOnItsKnobAndWrittenOnce()
		{
			using(Window w = new Window())
			{
				w.Units.Take();
				// 9.5 lies above the field's maximum of 8.8, so the field clamps it, and exactly
				// one packet follows, with the same FF 7F that the library tests expect for 8.8 V.
				w.Find<NumericEdit>("Dac1NumEdit").Value = 9.5;
				Assert.Equal(new[] { "LC0001 FF 01 FF 7F" }, w.Units.Take());
				Assert.Equal(8.8, w.Find<Knob>("Dac1Knob").Value);
			}
		}

		[Fact]
		public void KnobValueIsMirroredInItsFieldAndWrittenOnce()
		{
			using(Window w = new Window())
			{
				w.Units.Take();
				w.Find<Knob>("Dac2Knob").Value = 4;
				// A knob value of 4 V gives 2E 3A, the same bytes that ChosenDeviceTakesTheWrites
				// expects for 4 V.
				Assert.Equal(new[] { "LC0001 FF 02 2E 3A" }, w.Units.Take());
				Assert.Equal(4, w.Find<NumericEdit>("Dac2NumEdit").Value);
			}
		}

		[Fact]
		public void ResolutionButtonSetsTheStepOfAllEightControls()
		{
			using(Window w = new Window())
			{
				w.Find<RadioButton>("mV100RadBut").PerformClick();
				for(int k = 0; k < 4; k++)
				{
					Assert.Equal(0.1, w.Find<Knob>("Dac" + k + "Knob").CoercionInterval);
					Assert.Equal(0.1, w.Find<NumericEdit>("Dac" + k + "NumEdit").CoercionInterval);
				}
				w.Units.Take();
				// With a step of 0.1, 1.234 is rounded through decimal to 12 steps, which is 1.2,
				// and the knob and the packet both carry 1.2.
				w.Find<NumericEdit>("Dac0NumEdit").Value = 1.234;
				Assert.Equal(1.2, w.Find<Knob>("Dac0Knob").Value);
				Assert.Equal(new[] { "LC0001 FF 00 74 11" }, w.Units.Take());
			}
		}

		[Fact]
		public void UpdateSendsTheTriggersAndShowsTheDriverStates()
		{
			using(Window w = new Window())
			{
				w.Units.Take();
				w.Find<CheckBox>("Trig1Chk").Checked = true;
				w.Find<CheckBox>("Trig4check").Checked = true;
				// Triggers 1 and 4 are bits 0 and 3, so 1 + 8 gives FE 09.
				w.Find<Button>("TrigBut").PerformClick();
				Assert.Equal(new[] { "LC0001 FE 09" }, w.Units.Take());
				// After the update each checkbox shows the state read back from the driver, so
				// trigger 4 stays checked.
				Assert.True(w.Find<CheckBox>("Trig4check").Checked);
			}
		}

		[Fact]
		public void ChosenDeviceTakesTheWrites()
		{
			using(Window w = new Window())
			{
				w.Units.Take();
				// Index 1 selects LC0002, so the write below goes to that unit and not to the
				// first.
				w.Find<ComboBox>("DeviceSelectionBox").SelectedIndex = 1;
				w.Find<NumericEdit>("Dac3NumEdit").Value = 4;
				Assert.Equal(new[] { "LC0002 FF 03 2E 3A" }, w.Units.Take());
			}
		}

		[Fact]
		public void AboutShowsTheSelectedUnitAndTheVersion()
		{
			using(Window w = new Window())
			{
				w.Find<ComboBox>("DeviceSelectionBox").SelectedIndex = 1;
				string shown = null;
				// A Windows Forms timer ticks on this thread during the dialog's modal loop, so it
				// can find and close the dialog. Without it, the PerformClick below would never
				// return.
				Timer timer = new Timer();
				timer.Tick += (sender, e) =>
				{
					Form about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault();
					if(about == null) { return; }
					timer.Stop();
					// This joins the text of every control in the dialog, that is, both labels and
					// the OK button.
					shown = string.Join(" ", about.Controls.Cast<Control>().Select(c => c.Text));
					about.Close();
				};
				timer.Start();
				ToolStripMenuItem help = (ToolStripMenuItem)w.Form.MainMenuStrip.Items["HelpMenuItem"];
				help.DropDownItems["HelpAboutMenuItem"].PerformClick();
				timer.Dispose();
				Assert.Contains("LC0002", shown);
				// The dialog gets its version string from the main window.
				Assert.Contains("1.3.1.1", shown);
			}
		}

		// Sets the channel at the published address from another thread, as another program would,
		// while this thread runs the window's messages.
		private static void SetRemoteChannel(SelectedOutputs output)
		{
			// The call runs on a pool thread, as a call from another program would, so the
			// window's handler is raised off the UI thread.
			Task call = Task.Run(() =>
			{
				RemoteChannel remote = (RemoteChannel)Activator.GetObject(typeof(RemoteChannel), "ipc://TorlaRio/RemoteChannel");
				remote.Channel = output;
			});
			// Pumping messages while waiting lets the handler finish any work it sends to this
			// thread; a plain Wait would block that work until the call timed out.
			while(!call.Wait(10)) { Application.DoEvents(); }
		}

		[Fact]
		public void RemoteChannelMovesFocusAndInteractionMode()
		{
			using(Window w = new Window())
			{
				NumericEdit last = w.Find<NumericEdit>("Dac3NumEdit");
				// OnClick is protected, so reflection raises it to make Dac3NumEdit the field the
				// window last saw clicked.
				typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(last, new object[] { EventArgs.Empty });

				SetRemoteChannel(SelectedOutputs.Output2);
				for(int k = 0; k < 4; k++)
				{
					// With Output2 chosen, only the second field is stepped by the arrow keys with
					// typing off, and the other three accept typing only.
					Assert.Equal(k == 1 ? NumericEditInteractionModes.ArrowKeys : NumericEditInteractionModes.Text, w.Find<NumericEdit>("Dac" + k + "NumEdit").InteractionMode);
				}
				Assert.True(w.Find<NumericEdit>("Dac1NumEdit").ContainsFocus);

				SetRemoteChannel(SelectedOutputs.None);
				// Choosing None gives focus back to the field that was last clicked.
				Assert.True(last.ContainsFocus);
			}
		}
	}
}
