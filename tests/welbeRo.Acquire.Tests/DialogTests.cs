/*
 * xUnit tests that build the plug-in's dialogs in code against two simulated devices, press their
 * buttons or set their editors directly, and then check both the controls and the device's
 * properties. xUnit makes a new instance for each test, so Dispose closes both devices after every
 * test, and Open opens a device only when it is closed. Find walks the control tree to locate rows
 * and editors by the end of their names. Answer polls with a WinForms timer for a modal dialog, so
 * the click that opens it, blocked inside ShowDialog, can still be answered from within the modal
 * loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ellevo.acquire;
using welbeRo.Acquire.LanteRa.Property;
using DeviceDriver = welbeRo.Acquire.NeuroCheck.DeviceDriver;
using welbeRo.Acquire.NeuroCheck.Property;
using welbeRo.acquire.NcDialog;
using Xunit;
using Row = welbeRo.Acquire.NeuroCheck.Property.PropertyGrid.PropertyGridControlItem;

namespace welbeRo.Acquire.Tests
{
	/// <summary>The plug-in's dialogs on simulated devices, driven programmatically under Xvfb.</summary>
	public class DialogTests : IDisposable
	{
		/// <summary>
		/// Serials of the two simulated devices; the mono device is the one the test dialog must
		/// fail on for RGBx888Planar.
		/// </summary>
		const string Colour = "BF000001", Mono = "VD000003";

		/// <summary>The driver skips initialising a device that is open already, so none is left open.</summary>
		public void Dispose()
		{
			DeviceManager.getDeviceBySerial(Colour).close();
			DeviceManager.getDeviceBySerial(Mono).close();
		}

		static Device Open(string serial)
		{
			Device d = DeviceManager.getDeviceBySerial(serial);
			// Opening only a closed device avoids opening the same device twice.
			if (!d.isOpen)
				d.open();
			return d;
		}

		static T Find<T>(Control parent, string nameEnd) where T : Control
		{
			// Depth first: a control's children are searched before its later siblings, and the
			// first match in that order wins; an empty nameEnd matches any control of type T.
			foreach (Control c in parent.Controls)
			{
				if (c is T && c.Name.EndsWith(nameEnd))
					return (T)c;
				T found = Find<T>(c, nameEnd);
				if (found != null)
					return found;
			}
			// A missing row makes Editor pass null to the inner Find, which then throws a
			// NullReferenceException on parent.Controls.
			return null;
		}

		/// <summary>The editor in the grid's editor row whose name ends with path.</summary>
		static T Editor<T>(FDevicePropertyGrid f, string path) where T : Control
		{
			// The row is found by path, and then the row's first control of type T at any depth,
			// since every name ends with the empty suffix.
			return Find<T>(Find<Row>(f, path), "");
		}

		/// <summary>Answers the next modal dialog of type T (shown by the click that follows) with answer.</summary>
		static void Answer<T>(Action<T> answer) where T : Form
		{
			// This Timer ticks on the UI thread's message loop, which ShowDialog keeps running, so
			// the handler runs while the opening click is still blocked.
			Timer t = new Timer { Interval = 50 };
			t.Tick += delegate
			{
				// Only a visible form counts, so a hidden form of the same type is not answered.
				T f = Application.OpenForms.Cast<Form>().ToList().OfType<T>().FirstOrDefault(x => x.Visible);
				if (f == null)
					return;
				// The timer is stopped before answering, so a later tick cannot answer this dialog
				// again or catch the next one.
				t.Stop();
				t.Dispose();
				answer(f);
			};
			t.Start();
		}

		static FDevicePropertyGrid ShowGrid(Device dev)
		{
			FDevicePropertyGrid f = new FDevicePropertyGrid();
			f.SetDevice(ref dev);
			f.Show();
			// Handles pending messages so the shown form has been loaded and laid out before the
			// test inspects its controls.
			Application.DoEvents();
			return f;
		}

		[Fact]
		public void PropertyDialogShowsTreesAndWritesEditedValue()
		{
			Device dev = Open(Colour);
			using (FDevicePropertyGrid f = ShowGrid(dev))
			{
				foreach (string tree in new[] { "Setting", "Info", "Requests", "Statistics", "SystemSettings" })
					Assert.NotNull(Find<Row>(f, "Control_" + tree));
				NumericUpDown nud = Editor<NumericUpDown>(f, "/Camera/Expose_us");
				// Setting the editor must write through to the device at once; the check reads the
				// setting list directly rather than through the grid.
				nud.Value = 12345;
				Assert.Equal(12345, new PropertyI(dev, DeviceListType.setting, "Expose_us").read());
				f.bClose.PerformClick();
			}
		}

		[Fact]
		public void ReadOnlyPropertyEditorIsDisabled()
		{
			using (FDevicePropertyGrid f = ShowGrid(Open(Colour)))
			{
				Assert.False(Editor<TextBox>(f, "Control_Info/DriverVersion").Enabled);
				f.Close();
			}
		}

		[Fact]
		public void ClosingThePropertyDialogStopsEveryRowTimer()
		{
			FDevicePropertyGrid f = ShowGrid(Open(Colour));
			List<Row> rows = new List<Row>();
			Action<Control> collect = null;
			// A recursive lambda has to be declared before it is assigned, hence the null first.
			collect = c => { foreach (Control k in c.Controls) { if (k is Row) rows.Add((Row)k); collect(k); } };
			collect(f);
			// The timer sits in a private field, so reflection reads it; after Close the field
			// must be null, not just disabled.
			FieldInfo timer = typeof(Row).GetField("m_updatePropertiesTimer", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.All(rows, r => Assert.True(((Timer)timer.GetValue(r)).Enabled));
			f.Close();
			Assert.All(rows, r => Assert.Null(timer.GetValue(r)));
		}

		[Fact]
		public void RefreshShowsTheDevicesEnumValue()
		{
			Device dev = Open(Colour);
			PropertyI trigger = new PropertyI(dev, DeviceListType.setting, "TriggerMode");
			string before = trigger.readS();
			using (FDevicePropertyGrid f = ShowGrid(dev))
			{
				ComboBox cb = Editor<ComboBox>(f, "/Camera/TriggerMode");
				Assert.Equal(before, cb.Text);
				// Any entry other than the current one, so the refresh has a change to show; the
				// original value is written back after the dialog closes.
				string other = cb.Items.Cast<string>().First(t => t != before);
				trigger.writeS(other);
				// The write went to the device rather than through the grid, so UpdateProperties
				// is called to pull it into the editors.
				f.propertyGrid.UpdateProperties();
				Assert.Equal(other, cb.Text);
				f.Close();
			}
			trigger.writeS(before);
		}

		[Fact]
		public void SliderSetsNumericProperty()
		{
			Device dev = Open(Colour);
			PropertyI blackLevel = new PropertyI(dev, DeviceListType.setting, "OffsetAutoBlackLevel");
			using (FDevicePropertyGrid f = ShowGrid(dev))
			{
				Control row = Find<Row>(f, "/Camera/OffsetAutoBlackLevel");
				double chosen = 0;
				Answer<FPropertySlider>(s =>
				{
					// A quarter of the track's range; the slider rounds that position to the
					// property's step width, and the test expects -65 for this device.
					s.propSlider.trackBar.Value = s.propSlider.trackBar.Maximum / 4;
					chosen = s.propSlider.Value;
					s.bOK.PerformClick();
				});
				// The row's first button opens the slider dialog, and PerformClick blocks until
				// the Answer handler above presses OK.
				Find<Button>(row, "").PerformClick();
				Assert.Equal(-65, chosen);
				Assert.Equal(-65, blackLevel.read());
				Assert.Equal(-65, Find<NumericUpDown>(row, "").Value);
				f.Close();
			}
		}

		[Fact]
		public void SavedSettingsInScopeAreLoadedBack()
		{
			// A fresh directory for each run, so no settings from another run can be loaded; the
			// environment variable is set before the device is opened.
			string dir = Path.Combine(Path.GetTempPath(), "welbeRo.Acquire.Tests." + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("MVDM_SETTINGS_DIR", dir);
			Device dev = Open(Mono);
			PropertyF gain = new PropertyF(dev, DeviceListType.setting, "Gain_dB");
			using (FDevicePropertyGrid f = ShowGrid(dev))
			{
				Action<FSaveLoadSettings> systemWide = d =>
				{
					// Single fails the test unless exactly one radio button is labelled "system
					// wide".
					d.panRadio.Controls.OfType<RadioButton>().Single(r => r.Text == "system wide").Checked = true;
					d.bOK.PerformClick();
				};
				// 3.5 is saved, 7 is written over it, and loading must bring 3.5 back to both the
				// device and the editor.
				gain.write(3.5);
				Answer<FSaveDeviceSettings>(d => { systemWide(d); Assert.Equal(Scope.global, d.SettingsScope); });
				f.bSave.PerformClick();
				gain.write(7);
				Answer<FLoadDeviceSettings>(d => { systemWide(d); Assert.Equal(Scope.global, d.SettingsScope); });
				f.bLoad.PerformClick();
				Assert.Equal(3.5, gain.read());
				Assert.Equal(3.5m, Editor<NumericUpDown>(f, "/Camera/Gain_dB").Value);
				f.Close();
			}
			Directory.Delete(dir, true);
		}

		static DeviceTestDialog RunTestDialog(string serial)
		{
			Device dev = Open(serial);
			DeviceTestDialog d = new DeviceTestDialog();
			d.SetDevice(ref dev);
			d.Show();
			Application.DoEvents();
			// Shown first so that OnLoad creates the display; the click runs every step
			// synchronously, and the dialog is returned still open for the caller to inspect and
			// close.
			d.bRun.PerformClick();
			return d;
		}

		[Fact]
		public void TestDialogRunsBothStepsOnColourDevice()
		{
			ImageDestination dest = Open(Colour).getImageDestination();
			ImageDestinationPixelFormat before = dest.pixelFormat.read();
			using (DeviceTestDialog d = RunTestDialog(Colour))
			{
				Assert.Equal(new[] { TTestState.Successful, TTestState.Successful }, d.StepStates);
				Assert.Equal(System.Drawing.Color.LightGreen, d.lblSteps[(int)TTestStep.RGBx888Planar].BackColor);
				// RunStep puts the previous pixel format back in its finally block, so the
				// destination's format must be unchanged.
				Assert.Equal(before, dest.pixelFormat.read());
				d.Close();
			}
		}

		[Fact]
		public void TestDialogFailsStepWhoseFormatMonoDeviceLacks()
		{
			using (DeviceTestDialog d = RunTestDialog(Mono))
			{
				Assert.Equal(new[] { TTestState.Successful, TTestState.Failed }, d.StepStates);
				Assert.Contains("does not offer RGBx888Planar", d.tbLog.Text);
				d.Close();
			}
		}

		[Fact]
		public void AboutDialogShowsDriverNameAndVersion()
		{
			string caption = null, text = null;
			Answer<Form>(m =>
			{
				caption = m.Text;
				// Mono's message box keeps its text in this field.
				text = (string)m.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
				m.Close();
			});
			// Blocks until the Answer handler closes the message box.
			DeviceDriver.CreateInstance().ShowDriverAboutDialog();
			AssemblyName name = typeof(DeviceDriver).Assembly.GetName();
			Assert.Contains(name.Name, caption);
			// The text must be exactly the assembly name, a space and its version.
			Assert.Equal(name.Name + " " + name.Version, text);
		}
	}
}
