using System;
using System.Windows.Forms;
using NeuroCheck.BaseTypes;
using ellevo.acquire;

using welbeRo.Acquire.NeuroCheck.Properties;


namespace welbeRo.Acquire.NeuroCheck.Property
{
    /// <summary>
    /// Dialog for loading stored device settings; the radio buttons choose whether user-specific or
    /// system-wide storage is read.
    /// </summary>
    public class FLoadDeviceSettings : FSaveLoadSettings
    {
        /// <summary>
        /// Starts as Scope.user to match rbUserSpace being checked by default.
        /// </summary>
        public Scope SettingsScope = Scope.user;
        //--------------------- constructors - destructors ----------------
        public FLoadDeviceSettings()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        #region Windows Forms Designer generated code

        void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(347, 260);
            this.Name = "FLoadDeviceSettings";
            this.ResumeLayout(false);

            this.rtbDisp.Text = Properties.Resources.rtbLoad;
            this.rbUserSpace = new RadioButton();
            this.rbUserSpace.Checked = true;
            this.rbUserSpace.Text = "user specific (default)";
            this.rbUserSpace.Location = new System.Drawing.Point(4,0);
            this.rbUserSpace.CheckedChanged += new EventHandler(rbUserSpace_CheckedChanged);
            this.rbSystemSpace = new RadioButton();
            this.rbSystemSpace.Checked = false;
            this.rbSystemSpace.Text = "system wide";
            this.rbSystemSpace.Location = new System.Drawing.Point(4, 18);
            this.panRadio.Controls.Add(this.rbUserSpace);
            this.panRadio.Controls.Add(this.rbSystemSpace);
            this.bOK.Click += new EventHandler(bOK_Click);
        }


        #endregion

        private void bOK_Click(object sender, System.EventArgs e)
        {
        }

        private RadioButton rbUserSpace;
        private RadioButton rbSystemSpace;

        /// <summary>
        /// Only rbUserSpace is wired; since the two buttons share one panel, checking rbSystemSpace
        /// unchecks it and this handler sets Scope.global.
        /// </summary>
        private void rbUserSpace_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbUserSpace.Checked == true)
                SettingsScope = Scope.user;
            else
                SettingsScope = Scope.global;
        }



    }
}
