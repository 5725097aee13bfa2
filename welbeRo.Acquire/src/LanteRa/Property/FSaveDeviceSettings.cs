/*
 * Adds user and system-wide scope radio buttons to an inherited settings dialog and keeps the
 * choice in a public field for callers.
 */
using System.Windows.Forms;
using System.Drawing;
using ellevo.acquire;

namespace welbeRo.Acquire.LanteRa.Property
{
	public class FSaveDeviceSettings : FSaveLoadSettings
	{
		/// <summary>
		/// Starts as user to match the initially checked button, so it holds a scope even if
		/// neither handler runs.
		/// </summary>
		public Scope SettingsScope = Scope.user;

		private System.Windows.Forms.RadioButton rbUserSpace;
		private System.Windows.Forms.RadioButton rbSystemSpace;

		public FSaveDeviceSettings() : base()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.ClientSize = new System.Drawing.Size(347, 260);
			this.Name = "FSaveDeviceSettings";
			this.Text = "Select the settings scope";
			this.ResumeLayout(false);

			// create and initialize the scope radio buttons
			rbUserSpace = new System.Windows.Forms.RadioButton();
			rbUserSpace.Checked = true;
			rbUserSpace.Text = "user specific (default)";
			rbUserSpace.Location = new System.Drawing.Point(4, 0);
			rbUserSpace.CheckedChanged += new System.EventHandler(rbUserSpace_CheckedChanged);

			rbSystemSpace = new System.Windows.Forms.RadioButton();
			rbSystemSpace.Checked = false;
			rbSystemSpace.Text = "system wide";
			rbSystemSpace.Location = new System.Drawing.Point(4, 18);

			// finally the radio buttons need to be added to the panel
			this.panRadio.Controls.Add(rbUserSpace);
			this.panRadio.Controls.Add(rbSystemSpace);
			this.bOK.Click += new System.EventHandler(bOK_Click);
		}

		private void bOK_Click(System.Object sender, System.EventArgs e)
		{
			if (rbUserSpace.Checked == true)
			{
				SettingsScope = Scope.user;
			}
			else if (rbSystemSpace.Checked == true)
			{
				SettingsScope = Scope.global;
			}
		}

		//--------------------------------------------
		private void rbUserSpace_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (rbUserSpace.Checked == true)
			{
				SettingsScope = Scope.user;
			}
			else
			{
				// Unchecking the user button means the system-wide one is selected, since both
				// radio buttons share one panel.
				SettingsScope = Scope.global;
			}
		}
	}
}
