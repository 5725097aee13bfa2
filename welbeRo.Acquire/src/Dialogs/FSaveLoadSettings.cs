using System.Drawing;
using System.Windows.Forms;

namespace welbeRo.Acquire
{
	/// <summary>
	/// Base form of the settings-scope dialogs: a description text (rtbDisp), a panel the derived
	/// dialog fills with its scope radio buttons (panRadio), and OK / Cancel.
	/// </summary>
	public class FSaveLoadSettings : Form
	{
		public RichTextBox rtbDisp;
		public Panel panRadio;
		public Button bOK;
		public Button bCancel;

		public FSaveLoadSettings()
		{
			rtbDisp = new RichTextBox { Dock = DockStyle.Top, Height = 150, ReadOnly = true, BorderStyle = BorderStyle.None, Text = "Choose where the device settings are stored." };
			panRadio = new Panel { Dock = DockStyle.Fill, Padding = new Padding(4) };
			// The derived dialogs add their radio buttons without a size; let them fit their text.
			panRadio.ControlAdded += delegate(object sender, ControlEventArgs e) { e.Control.AutoSize = true; };
			bOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(180, 8), Name = "bOK" };
			bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(262, 8), Name = "bCancel" };
			Panel panButtons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			panButtons.Controls.Add(bOK);
			panButtons.Controls.Add(bCancel);
			// Fill is added first so that the docked top and bottom parts are laid out around it.
			Controls.Add(panRadio);
			Controls.Add(rtbDisp);
			Controls.Add(panButtons);
			AcceptButton = bOK;
			CancelButton = bCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select the settings scope";
		}
	}
}
