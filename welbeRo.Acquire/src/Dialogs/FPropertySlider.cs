using System;
using System.Drawing;
using System.Windows.Forms;
using ellevo.acquire;

namespace welbeRo.Acquire.NeuroCheck.Property
{
	/// <summary>
	/// A slider over a numeric property (int, int64, float) from its minimum to its maximum in its
	/// step width. A limit the property lacks is the type's limit (float: +/-1e9). The track has
	/// at most MAX_TICKS positions; the value of a position is rounded to the step width.
	/// </summary>
	public class PropertySlider : UserControl
	{
		const int MAX_TICKS = 1000;
		public TrackBar trackBar;
		public Label lblValue;
		private ellevo.acquire.Component m_component;
		private double m_min, m_max, m_step, m_value;

		public PropertySlider()
		{
			trackBar = new TrackBar { Dock = DockStyle.Top, TickStyle = TickStyle.None, Name = "trackBar" };
			lblValue = new Label { Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter, Name = "lblValue" };
			trackBar.ValueChanged += delegate
			{
				m_value = Math.Min(m_max, m_min + Math.Round((m_max - m_min) * trackBar.Value / trackBar.Maximum / m_step) * m_step);
				lblValue.Text = m_value.ToString();
			};
			Controls.Add(lblValue);
			Controls.Add(trackBar);
			Height = 70;
		}

		public void SetComponent(ref ellevo.acquire.Component component)
		{
			m_component = component;
			double val;
			switch (component.type)
			{
				case ComponentType.propInt:
					{
						PropertyI p = (PropertyI)component;
						m_min = p.hasMinVal ? p.minVal : int.MinValue;
						m_max = p.hasMaxVal ? p.maxVal : int.MaxValue;
						m_step = p.hasStepWidth ? p.stepWidth : 1;
						val = p.read();
						break;
					}
				case ComponentType.propInt64:
					{
						PropertyI64 p = (PropertyI64)component;
						m_min = p.hasMinVal ? p.minVal : long.MinValue;
						m_max = p.hasMaxVal ? p.maxVal : long.MaxValue;
						m_step = p.hasStepWidth ? p.stepWidth : 1;
						val = p.read();
						break;
					}
				case ComponentType.propFloat:
					{
						PropertyF p = (PropertyF)component;
						m_min = p.hasMinVal ? p.minVal : -1e9;
						m_max = p.hasMaxVal ? p.maxVal : 1e9;
						m_step = p.hasStepWidth && p.stepWidth > 0 ? p.stepWidth : (m_max - m_min) / MAX_TICKS;
						val = p.read();
						break;
					}
				default:
					throw new NotSupportedException(component.type.ToString() + " has no slider.");
			}
			if (m_step <= 0)
				m_step = 1;
			trackBar.Minimum = 0;
			trackBar.Maximum = (int)Math.Max(1, Math.Min(MAX_TICKS, Math.Floor((m_max - m_min) / m_step)));
			trackBar.Value = Math.Max(0, Math.Min(trackBar.Maximum, (int)Math.Round((val - m_min) * trackBar.Maximum / (m_max - m_min))));
			// Until the slider is moved, the value is the property's own.
			m_value = val;
			lblValue.Text = m_value.ToString();
			Enabled = component.isWritable;
			if (FindForm() != null)
				FindForm().Text = component.name;
		}

		/// <summary>
		/// The value at the slider's position, rounded to the step width.
		/// </summary>
		public double Value { get { return m_value; } }

		/// <summary>
		/// Writes the slider's value to the property.
		/// </summary>
		public void WriteValue()
		{
			switch (m_component.type)
			{
				case ComponentType.propInt:
					((PropertyI)m_component).write((int)Value);
					break;
				case ComponentType.propInt64:
					((PropertyI64)m_component).write((long)Value);
					break;
				case ComponentType.propFloat:
					((PropertyF)m_component).write(Value);
					break;
			}
		}
	}

	/// <summary>
	/// The slider dialog the property grid's slider button opens; OK writes the value, Cancel leaves it.
	/// </summary>
	public class FPropertySlider : Form
	{
		public PropertySlider propSlider;
		public Button bOK;
		public Button bCancel;

		public FPropertySlider()
		{
			propSlider = new PropertySlider { Dock = DockStyle.Fill, Name = "propSlider" };
			bOK = new Button { Text = "OK", Location = new Point(110, 6), Name = "bOK" };
			bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(192, 6), Name = "bCancel" };
			bOK.Click += new EventHandler(bOK_Click);
			Panel panButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			panButtons.Controls.Add(bOK);
			panButtons.Controls.Add(bCancel);
			Controls.Add(propSlider);
			Controls.Add(panButtons);
			AcceptButton = bOK;
			CancelButton = bCancel;
			ClientSize = new Size(280, 106);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.Manual;
			Text = "Value";
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			try
			{
				propSlider.WriteValue();
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
