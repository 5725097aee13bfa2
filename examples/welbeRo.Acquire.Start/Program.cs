/*
 * Plays the host side of the NeuroCheck device driver plug-in from the command line. Main creates
 * the driver, registers a console event log and reads the driver version. It then either lists
 * devices, shows the about dialog, or opens one device by alias, runs a single command on it and
 * closes it again. All helpers share the static driver, and Check turns each false return into a
 * printed GetLastError report. The exit code is 2 for usage errors, 1 for any failed driver call
 * and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NeuroCheck.BaseTypes.DeviceDriver;
using welbeRo.Acquire.NeuroCheck;

namespace welbeRo.Acquire.Start
{
  /// <summary>
  /// The host's part of the plug-in, and no more: it creates the driver, hands it an event log
  /// and makes the calls a host makes, chosen on the command line.
  /// </summary>
  internal static class Program
  {
    /// <summary>
    /// Printed to stderr for a missing command, a missing ALIAS or N, and an unknown device
    /// command.
    /// </summary>
    private const string Usage =
      "usage: welbeRo.Acquire.Start.exe list\n" +
      "       welbeRo.Acquire.Start.exe open ALIAS\n" +
      "       welbeRo.Acquire.Start.exe grab ALIAS N [FILE.pgm|FILE.ppm]\n" +
      "       welbeRo.Acquire.Start.exe freerun ALIAS\n" +
      "       welbeRo.Acquire.Start.exe reset ALIAS\n" +
      "       welbeRo.Acquire.Start.exe property|test ALIAS [SECONDS]\n" +
      "       welbeRo.Acquire.Start.exe about [SECONDS]\n" +
      "ALIAS is a serial as 'list' prints it; with SECONDS the dialogs are closed after that time.";

    /// <summary>
    /// Shared by every helper, and by Check for GetLastError, so Main must set it before calling
    /// any of them.
    /// </summary>
    private static DeviceDriver driver;

    /// <summary>Prints each entry the driver writes to the host's event log.</summary>
    private class EventLog : INcDeviceEventLogAccess
    {
      public void AddDebugMessage(object sender, string message) { Print("debug", message); }
      public void AddInformation(object sender, string message) { Print("info", message); }
      public void AddWarning(object sender, string message) { Print("warning", message); }
      public void AddError(object sender, string message) { Print("error", message); }

      private static void Print(string level, string message)
      {
        // Newlines are replaced so that a message spanning several lines still prints as one
        // console line.
        Console.WriteLine("  log " + level + ": " + message.Replace("\n", " | "));
      }
    }

    /// <summary>
    /// Windows Forms dialogs opened by the driver need a single-threaded apartment thread.
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
      if (args.Length == 0)
      {
        Console.Error.WriteLine(Usage);
        return 2;
      }
      driver = DeviceDriver.CreateInstance();
      object log = new EventLog();
      object version = null;
      // The version is only asked for after the log has been registered. The log goes in as an
      // object by ref because ControlDriver passes all its data that way, and the version comes
      // back through the same kind of ref argument.
      if (!Check(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciLogMessage, ref log), "ControlDriver(cdsciLogMessage)")
          || !Check(driver.ControlDriver(NcDeviceDriverControlSelectionCodeInfo.cdsciDriverVersion, ref version), "ControlDriver(cdsciDriverVersion)"))
        return 1;
      Console.WriteLine("driver version " + version);

      bool ok;
      string command = args[0];
      if (command == "list")
        ok = List();
      else if (command == "about")
        ok = ShowDialogs(() => { driver.ShowDriverAboutDialog(); return true; }, Seconds(args, 1));
      else if (args.Length < 2 || (command == "grab" && args.Length < 3))
      {
        Console.Error.WriteLine(Usage);
        return 2;
      }
      else
      {
        int id;
        // Opening happens in two steps: OpenDevice maps the alias to an id, and cdscOpen then
        // opens the device itself.
        if (!Check(driver.OpenDevice(args[1], out id), "OpenDevice(\"" + args[1] + "\")"))
          return 1;
        object data = null, dataEx = null;
        ok = Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscOpen, ref data, ref dataEx), "cdscOpen");
        if (ok)
        {
          switch (command)
          {
            case "open": ok = Describe(id) != null; break;
            case "grab": ok = Grab(id, int.Parse(args[2]), args.Length > 3 ? args[3] : null); break;
            case "freerun": ok = FreeRun(id); break;
            case "reset": ok = Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscReset, ref data, ref dataEx), "cdscReset"); break;
            case "property":
              ok = ShowDialogs(() =>
              {
                bool cancelled;
                bool shown = Check(driver.ShowDevicePropertyDialog(id, 0, out cancelled), "ShowDevicePropertyDialog");
                Console.WriteLine("property dialog closed, cancelled: " + cancelled);
                return shown;
              }, Seconds(args, 2));
              break;
            case "test": ok = ShowDialogs(() => Check(driver.ShowDeviceTestDialog(id, 0), "ShowDeviceTestDialog"), Seconds(args, 2)); break;
            default:
              Console.Error.WriteLine(Usage);
              ok = false;
              break;
          }
        }
        // CloseDevice runs whenever OpenDevice succeeded, even if cdscOpen or the command failed.
        // The &= makes a failed close turn a successful run into exit code 1.
        ok &= Check(driver.CloseDevice(id), "CloseDevice");
        Console.WriteLine("device " + id + " closed");
      }
      driver.Dispose();
      return ok ? 0 : 1;
    }

    /// <summary>After a call that returned false, prints what GetLastError reports.</summary>
    private static bool Check(bool result, string call)
    {
      // The result is returned unchanged, so calls can be chained with || and stop at the first
      // failure.
      if (!result)
      {
        NcDeviceDriverError err;
        string message;
        driver.GetLastError(out err, out message);
        Console.WriteLine(call + " failed: " + err + ": " + message);
      }
      return result;
    }

    private static bool List()
    {
      int count;
      if (!Check(driver.GetDeviceCount(out count), "GetDeviceCount"))
        return false;
      Console.WriteLine(count + " device(s)");
      // Devices are addressed by index from 0 to count - 1, and listing stops at the first index
      // whose info cannot be read.
      for (int i = 0; i < count; i++)
      {
        string alias, name, serial;
        if (!Check(driver.GetDeviceInfo(i, out alias, out name, out serial), "GetDeviceInfo(" + i + ")"))
          return false;
        Console.WriteLine("  " + i + ": name " + name + ", serial " + serial + ", alias " + alias);
      }
      return true;
    }

    private class Description
    {
      public int Width, Height;
      public NcCameraDeviceColorTypeInfo Color;
    }

    /// <summary>Asks the device for what a host needs before it grabs, and prints the answers.</summary>
    private static Description Describe(int id)
    {
      // These are queried in this order, and the first one that fails ends Describe with null.
      NcDeviceControlSelectionCodeInfo[] codes =
      {
        NcDeviceControlSelectionCodeInfo.cdscFrameSizeX,
        NcDeviceControlSelectionCodeInfo.cdscFrameSizeY,
        NcDeviceControlSelectionCodeInfo.cdscPixelDataType,
        NcDeviceControlSelectionCodeInfo.cdscColorType,
        NcDeviceControlSelectionCodeInfo.cdscCameraScanType,
        NcDeviceControlSelectionCodeInfo.cdscDeviceBusType,
        NcDeviceControlSelectionCodeInfo.cdscDeviceClockMode,
        NcDeviceControlSelectionCodeInfo.cdscDeviceCommunicationIdentifier
      };
      Dictionary<NcDeviceControlSelectionCodeInfo, object> answers = new Dictionary<NcDeviceControlSelectionCodeInfo, object>();
      foreach (NcDeviceControlSelectionCodeInfo code in codes)
      {
        object data = null, dataEx = null;
        if (!Check(driver.ControlDevice(id, code, ref data, ref dataEx), code.ToString()))
          return null;
        answers[code] = data;
        Console.WriteLine("  " + code + ": " + data);
      }
      // The casts unbox the stored answers, so they need the driver to return boxed ints for both
      // frame sizes and a NcCameraDeviceColorTypeInfo for the colour type.
      return new Description
      {
        Width = (int)answers[NcDeviceControlSelectionCodeInfo.cdscFrameSizeX],
        Height = (int)answers[NcDeviceControlSelectionCodeInfo.cdscFrameSizeY],
        Color = (NcCameraDeviceColorTypeInfo)answers[NcDeviceControlSelectionCodeInfo.cdscColorType]
      };
    }

    /// <summary>Grabs count frames synchronously into one buffer and writes the last one to file.</summary>
    private static bool Grab(int id, int count, string file)
    {
      Description d = Describe(id);
      if (d == null)
        return false;
      // Every colour type other than Gray is treated as three channels. A 640x480 Gray frame then
      // needs 307200 bytes, and any other type needs 921600.
      int channels = d.Color == NcCameraDeviceColorTypeInfo.Gray ? 1 : 3;
      // The buffer is held as an object so it can be passed by ref. The same buffer is handed to
      // cdscGetImageFrame on each pass, and it is read back from the variable after each call.
      object frame = new byte[d.Width * d.Height * channels];
      object dataEx = null;
      for (int i = 0; i < count; i++)
      {
        object data = null;
        // Each frame is first triggered and then fetched. If either call fails, Grab returns false
        // and no file is written.
        if (!Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscImageFrameAcquire, ref data, ref dataEx), "cdscImageFrameAcquire")
            || !Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscGetImageFrame, ref frame, ref dataEx), "cdscGetImageFrame"))
          return false;
        Console.WriteLine("frame " + (i + 1) + ": " + ((byte[])frame).Length + " bytes, sum " + Sum((byte[])frame));
      }
      // Only the last frame is written, and with a count of 0 nothing is written at all.
      if (count > 0 && file != null)
      {
        Write(file, (byte[])frame, d.Width, d.Height, channels);
        Console.WriteLine("wrote " + file);
      }
      return true;
    }

    /// <summary>
    /// The sum gives a quick way to tell frames apart. A long cannot overflow here, because each
    /// byte adds at most 255.
    /// </summary>
    private static long Sum(byte[] bytes)
    {
      long sum = 0;
      foreach (byte b in bytes)
        sum += b;
      return sum;
    }

    /// <summary>
    /// Writes a mono frame as PGM and a colour frame (one plane each for R, G and B) as PPM.
    /// </summary>
    private static void Write(string file, byte[] frame, int width, int height, int channels)
    {
      using (FileStream f = File.Create(file))
      {
        // For a 640x480 colour frame the header is "P6\n640 480\n255\n", which declares 8-bit
        // samples.
        byte[] header = System.Text.Encoding.ASCII.GetBytes((channels == 1 ? "P5" : "P6") + "\n" + width + " " + height + "\n255\n");
        f.Write(header, 0, header.Length);
        if (channels == 1)
        {
          f.Write(frame, 0, frame.Length);
          return;
        }
        // PPM needs the samples interleaved, but the frame holds one whole plane per channel. With
        // width 2 and height 1 the plane size is 2, so the frame R0 R1 G0 G1 B0 B1 becomes R0 G0
        // B0 R1 G1 B1.
        int plane = width * height;
        byte[] pixels = new byte[plane * 3];
        for (int i = 0; i < plane; i++)
          for (int c = 0; c < 3; c++)
            pixels[i * 3 + c] = frame[c * plane + i];
        f.Write(pixels, 0, pixels.Length);
      }
    }

    /// <summary>Starts free-run acquisition, polls until a frame is in, stops; then starts again and aborts.</summary>
    private static bool FreeRun(int id)
    {
      object data = null, dataEx = null;
      if (!Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscImageFreeRunAcquisitionStart, ref data, ref dataEx), "cdscImageFreeRunAcquisitionStart"))
        return false;
      Console.WriteLine("free run started");
      // The state is polled up to 500 times, 10 ms apart, which gives a frame about five seconds
      // to arrive.
      for (int poll = 1; poll <= 500; poll++)
      {
        if (!Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionState, ref data, ref dataEx), "cdscFreeRunAcquisitionState"))
          return false;
        if ((NcCameraDeviceDigitizeAsynchronousStateInfo)data == NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionInProgress)
        {
          Console.WriteLine("state " + data + " after " + poll + " poll(s)");
          break;
        }
        Thread.Sleep(10);
      }
      // This check runs after the loop, so it tells a break on AsynchronousAcquisitionInProgress
      // apart from running out of polls, and it also reports the last state seen.
      if ((NcCameraDeviceDigitizeAsynchronousStateInfo)data != NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionInProgress)
      {
        Console.WriteLine("no frame came in; state " + data);
        return false;
      }
      if (!Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscImageFreeRunAcquisitionStop, ref data, ref dataEx), "cdscImageFreeRunAcquisitionStop"))
        return false;
      // The result of this state query is not checked; it only supplies the state that the next
      // line prints.
      Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionState, ref data, ref dataEx), "cdscFreeRunAcquisitionState");
      Console.WriteLine("free run stopped, state " + data);

      // The second start is there so that the abort path is exercised as well as the stop path.
      if (!Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscImageFreeRunAcquisitionStart, ref data, ref dataEx), "cdscImageFreeRunAcquisitionStart")
          || !Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionAbort, ref data, ref dataEx), "cdscFreeRunAcquisitionAbort"))
        return false;
      Check(driver.ControlDevice(id, NcDeviceControlSelectionCodeInfo.cdscFreeRunAcquisitionState, ref data, ref dataEx), "cdscFreeRunAcquisitionState");
      Console.WriteLine("free run started again and aborted, state " + data);
      return true;
    }

    private static int Seconds(string[] args, int index)
    {
      // When the argument is absent, 0 is returned, and ShowDialogs then starts no timer.
      return args.Length > index ? int.Parse(args[index]) : 0;
    }

    /// <summary>
    /// Makes the call that opens a dialog and keeps the windows running until every dialog is
    /// closed; with seconds above 0 a timer closes them after that time.
    /// </summary>
    private static bool ShowDialogs(Func<bool> show, int seconds)
    {
      System.Windows.Forms.Timer timer = null;
      if (seconds > 0)
      {
        // Interval is in milliseconds. A Windows Forms timer fires through the message loop, so
        // its Tick handler runs while show or the DoEvents loop below is processing messages.
        timer = new System.Windows.Forms.Timer { Interval = seconds * 1000 };
        timer.Tick += (s, e) =>
        {
          // The open forms are copied first, because closing a form removes it from
          // Application.OpenForms, and changing that collection while enumerating it throws.
          List<Form> open = new List<Form>();
          foreach (Form form in Application.OpenForms)
            open.Add(form);
          foreach (Form form in open)
          {
            Console.WriteLine("closing " + form.Text);
            form.Close();
          }
        };
        timer.Start();
      }
      // The timer is started before show, so the countdown includes the time spent inside the call
      // that opens the dialog.
      bool ok = show();
      // Messages keep being pumped while any form is still open, so dialogs left open after show
      // returns stay responsive and can still be closed by the user or the timer.
      while (Application.OpenForms.Count > 0)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      if (timer != null)
        timer.Dispose();
      // Only the result of show is returned; how the dialogs were closed does not affect it.
      return ok;
    }
  }
}
