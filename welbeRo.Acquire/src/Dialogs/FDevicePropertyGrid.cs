using System;
using System.Drawing;
using System.Windows.Forms;
using welbeRo.Acquire.LanteRa.Property;

namespace welbeRo.Acquire.NeuroCheck.Property
{
	/// <summary>
	/// The device's property dialog: the PropertyGrid with the device's trees, and the buttons that
	/// load or save the device's default setting in the scope chosen in the scope dialogs.
	/// </summary>
	public class FDevicePropertyGrid : Form
	{
		public PropertyGrid propertyGrid;
		public Button bLoad;
		public Button bSave;
		public Button bClose;
		private ellevo.acquire.Device m_device;

		public FDevicePropertyGrid()
		{
			propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, Name = "propertyGrid" };
			bLoad = new Button { Text = "Load...", Location = new Point(6, 8), Name = "bLoad" };
			bSave = new Button { Text = "Save...", Location = new Point(88, 8), Name = "bSave" };
			bClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(590, 8), Name = "bClose" };
			bLoad.Click += new EventHandler(bLoad_Click);
			bSave.Click += new EventHandler(bSave_Click);
			bClose.Click += delegate { Close(); };
			// The panel starts at the form's width, so the right-anchored Close button keeps its place.
			Panel panButtons = new Panel { Dock = DockStyle.Bottom, Height = 40, Width = 670 };
			panButtons.Controls.AddRange(new Control[] { bLoad, bSave, bClose });
			Controls.Add(propertyGrid);
			Controls.Add(panButtons);
			CancelButton = bClose;
			ClientSize = new Size(670, 566);
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Device properties";
			// Closing the dialog stops the editors' timers.
			FormClosed += delegate { propertyGrid.Close(); };
		}

		public void SetDevice(ref ellevo.acquire.Device device)
		{
			m_device = device;
			propertyGrid.SetDevice(ref m_device);
			propertyGrid.lblTitle.Text = device.product.readS() + " (" + device.serial.readS() + ")  ";
			Text = "Device properties - " + device.product.readS();
		}

		private void bLoad_Click(object sender, EventArgs e)
		{
			using (FLoadDeviceSettings f = new FLoadDeviceSettings())
			{
				if (f.ShowDialog(this) == DialogResult.OK)
					Apply(delegate { m_device.loadSettingFromDefault(f.SettingsScope); }, "load");
			}
		}

		private void bSave_Click(object sender, EventArgs e)
		{
			using (FSaveDeviceSettings f = new FSaveDeviceSettings())
			{
				if (f.ShowDialog(this) == DialogResult.OK)
					Apply(delegate { m_device.saveSettingToDefault(f.SettingsScope); }, "save");
			}
		}

		/// <summary>
		/// Runs the load or save and refreshes the editors; a failure is reported in a message box.
		/// </summary>
		private void Apply(MethodInvoker action, string what)
		{
			try
			{
				action();
				propertyGrid.UpdateProperties();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Could not " + what + " the settings: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
