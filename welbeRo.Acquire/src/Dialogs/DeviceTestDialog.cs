/*
 * Runs an acquisition check on one device, one step for each TTestStep value, and shows each
 * step's result as a label colour and a log line. Labels and StepStates are indexed by the step's
 * integer value. SetDevice must come before Run test. The display is created in OnLoad on the
 * image panel and released in OnFormClosed, and ShowImage draws only while it exists. RunTest
 * calls RunStep for each step in enum order; RunStep returns the step's state and undoes its own
 * changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ellevo.acquire;
using Disp = welbeRo.Acquire.mvDisplay.mvDisplay;

namespace welbeRo.acquire.NcDialog
{
	/// <summary>
	/// Device test: each TTestStep sets the image destination's pixel format, acquires one image
	/// through the device's FunctionInterface, checks the request's result, format and size, shows
	/// the image in the image panel, unlocks the request and puts the pixel format back. Each
	/// step's label shows its TTestState in colour.
	/// </summary>
	public class DeviceTestDialog : Form
	{
		/// <summary>
		/// The longest wait, in milliseconds, for the one image a step requests.
		/// </summary>
		const int TIMEOUT_MS = 5000;
		/// <summary>
		/// Indexed by the integer value of a TTestState; the tests expect LightGreen for
		/// Successful.
		/// </summary>
		static readonly Color[] StateColor = { Color.LightGray, Color.LightGreen, Color.LightCoral };

		public Label[] lblSteps;
		public TTestState[] StepStates;
		public Panel panImage;
		public TextBox tbLog;
		public Button bRun;
		public Button bClose;
		private ellevo.acquire.Device m_device;
		/// <summary>
		/// Zero means there is no display, and ShowImage then skips drawing.
		/// </summary>
		private IntPtr m_pDisp = IntPtr.Zero;

		public DeviceTestDialog()
		{
			// Indexing by (int)s assumes the enum's values run from 0 to the number of steps minus
			// 1.
			TTestStep[] steps = (TTestStep[])Enum.GetValues(typeof(TTestStep));
			lblSteps = new Label[steps.Length];
			StepStates = new TTestState[steps.Length];
			FlowLayoutPanel panSteps = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 150, FlowDirection = FlowDirection.TopDown, Padding = new Padding(4) };
			foreach (TTestStep s in steps)
			{
				lblSteps[(int)s] = new Label { Text = s.ToString(), Name = "lbl" + s, Width = 138, Height = 24, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
				panSteps.Controls.Add(lblSteps[(int)s]);
				SetState(s, TTestState.Idle);
			}
			bRun = new Button { Text = "Run test", Width = 138, Name = "bRun" };
			bClose = new Button { Text = "Close", Width = 138, Name = "bClose" };
			bRun.Click += delegate { RunTest(); };
			bClose.Click += delegate { Close(); };
			panSteps.Controls.Add(bRun);
			panSteps.Controls.Add(bClose);
			tbLog = new TextBox { Dock = DockStyle.Bottom, Height = 80, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Name = "tbLog" };
			panImage = new Panel { Dock = DockStyle.Fill, BackColor = Color.Black, Name = "panImage" };
			// Docked controls are laid out from the last added to the first, so panSteps takes the
			// left, tbLog the bottom and panImage the rest.
			Controls.Add(panImage);
			Controls.Add(tbLog);
			Controls.Add(panSteps);
			ClientSize = new Size(800, 560);
			Text = "Device test";
		}

		public void SetDevice(ref ellevo.acquire.Device device)
		{
			m_device = device;
			// Only keeps the device; it is neither opened nor tested here.
			Text = "Device test - " + device.product.readS() + " (" + device.serial.readS() + ")";
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The panel's window handle exists by the time OnLoad runs, so the display can attach
			// to it.
			m_pDisp = Disp.mvDispInit(panImage.Handle);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (m_pDisp != IntPtr.Zero)
				Disp.mvDispDeinit(m_pDisp);
			m_pDisp = IntPtr.Zero;
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Runs every step in turn.
		/// </summary>
		public void RunTest()
		{
			tbLog.Clear();
			foreach (TTestStep s in Enum.GetValues(typeof(TTestStep)))
			{
				SetState(s, TTestState.Idle);
				// The step runs on the UI thread and blocks painting, so Refresh repaints the
				// label grey before the step starts.
				lblSteps[(int)s].Refresh();
				SetState(s, RunStep(s));
			}
		}

		private void SetState(TTestStep step, TTestState state)
		{
			StepStates[(int)step] = state;
			lblSteps[(int)step].BackColor = StateColor[(int)state];
		}

		private void Log(TTestStep step, string text)
		{
			tbLog.AppendText(step + ": " + text + Environment.NewLine);
		}

		private TTestState RunStep(TTestStep step)
		{
			// Only Mono08 uses mono8; every other step uses RGBx888Planar.
			ImageDestinationPixelFormat destFormat = (step == TTestStep.Mono08) ? ImageDestinationPixelFormat.mono8 : ImageDestinationPixelFormat.RGBx888Planar;
			ImageBufferPixelFormat bufFormat = destFormat.asImageBufferPixelFormat();
			if (m_device == null)
			{
				Log(step, "no device.");
				return TTestState.Failed;
			}
			// dest and r stay null until there is something to undo, so the finally block restores
			// only what this step changed.
			ImageDestination dest = null;
			Request r = null;
			ImageDestinationPixelFormat oldFormat = 0;
			try
			{
				ImageDestination d = m_device.getImageDestination();
				if (!d.pixelFormat.listOfValidValues.Contains(destFormat))
				{
					Log(step, "the device does not offer " + destFormat + ".");
					return TTestState.Failed;
				}
				oldFormat = d.pixelFormat.read();
				// From here on the format is put back when the step ends.
				dest = d;
				dest.pixelFormat.write(destFormat);
				FunctionInterface fi = m_device.getFunctionInterface();
				fi.imageRequestSingle();
				// A negative number means no request finished within the timeout.
				int requestNr = fi.imageRequestWaitFor(TIMEOUT_MS);
				if (requestNr < 0)
				{
					Log(step, "no image within " + TIMEOUT_MS + " ms.");
					return TTestState.Failed;
				}
				r = fi.getRequest(requestNr);
				int w = r.imageWidth.read(), h = r.imageHeight.read(), channels = r.imageChannelCount.read();
				string got = w + "x" + h + " " + r.imagePixelFormat.readS() + ", result " + r.requestResult.readS();
				// For example, a 640x480 RGBx888Planar image must report 3 channels and an
				// imageSize of at least 640*480*3 = 921600 bytes; line padding may make it larger.
				if (r.requestResult.read() != RequestResult.OK || r.imagePixelFormat.read() != bufFormat || w <= 0 || h <= 0
					|| channels != ((step == TTestStep.Mono08) ? 1 : 3) || r.imageSize.read() < w * h * channels)
				{
					Log(step, "unexpected image: " + got + ".");
					return TTestState.Failed;
				}
				ShowImage(r, step);
				Log(step, got + ".");
				return TTestState.Successful;
			}
			catch (Exception ex)
			{
				Log(step, ex.Message);
				return TTestState.Failed;
			}
			finally
			{
				// Cleanup errors are logged, but they do not change the state the step has already
				// returned.
				try
				{
					if (r != null)
						r.imageRequestUnlock();
					if (dest != null)
						dest.pixelFormat.write(oldFormat);
				}
				catch (Exception ex)
				{
					Log(step, ex.Message);
				}
			}
		}

		private void ShowImage(Request r, TTestStep step)
		{
			if (m_pDisp == IntPtr.Zero)
				return;
			IntPtr data = r.imageData.read();
			int w = r.imageWidth.read(), h = r.imageHeight.read(), pitch = r.imageLinePitch.read(), bpp = r.imageChannelBitDepth.read();
			if (step == TTestStep.Mono08)
				Disp.mvDispSetImage(m_pDisp, data, w, h, bpp, pitch);
			else
			{
				IntPtr[] planes = new IntPtr[r.imageChannelCount.read()];
				for (int i = 0; i < planes.Length; i++)
					planes[i] = new IntPtr(data.ToInt64() + r.imageChannelOffset.read(i));
				Disp.mvDispSetImageEx(m_pDisp, planes, planes.Length, Disp.TFormatFlags.ffRGB888xPlanar, w, h, bpp, pitch);
			}
			// Redraws the display with the image just set.
			Disp.mvDispUpdate(m_pDisp);
		}
	}
}
