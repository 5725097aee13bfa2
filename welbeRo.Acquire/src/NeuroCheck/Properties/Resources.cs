using System.Drawing;

namespace welbeRo.Acquire.NeuroCheck.Properties
{
  /// <summary>
  /// The plug-in's resources. The two logos and the slider button are blank placeholder images
  /// made here, so no resource file is needed.
  /// </summary>
  internal static class Resources
  {
    /// <summary>Description shown by FLoadDeviceSettings.</summary>
    internal static string rtbLoad
    {
      get
      {
        return "Load the device's stored default settings.\n\n"
             + "Choose below whether the settings stored for the current user or the settings "
             + "stored system wide are loaded.";
      }
    }

    /// <summary>Background of the property grid's slider buttons.</summary>
    internal static Bitmap device_property_slider
    {
      get { return new Bitmap(16, 16); }
    }

    /// <summary>Logo handed to the host for cdsciLogoImageRGB32.</summary>
    internal static Bitmap NeuroCheck_MV_Logo2
    {
      get { return new Bitmap(64, 64, System.Drawing.Imaging.PixelFormat.Format32bppArgb); }
    }

    /// <summary>Logo handed to the host for cdsciLogoImageMono32.</summary>
    internal static Bitmap NeuroCheck_MV_Logo
    {
      get { return new Bitmap(64, 64, System.Drawing.Imaging.PixelFormat.Format32bppArgb); }
    }
  }
}
