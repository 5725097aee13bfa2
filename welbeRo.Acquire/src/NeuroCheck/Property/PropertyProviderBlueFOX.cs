using System;
using mv = ellevo;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// This class inharits from welbeRo.Acquire.NeuroCheck.Property.PropertyProviderBase and is
  /// speciallized for the mvBlueFOX devices.
  /// </summary>
  public class PropertyProviderBlueFOX : PropertyProviderBase
  {
    #region Private Fields
    private ComponentCollection ccAoi;
    private ComponentCollection ccCamera;
    #endregion

    #region Public Constructors
    public PropertyProviderBlueFOX(ref mv.acquire.Device device)
    {
      // The constructor without a device runs first, so the base lists already exist before
      // CreatePropertyList needs them.
      pDevice = device;
      ccAoi = new ComponentCollection();
      ccCamera = new ComponentCollection();

      CreatePropertyList();
      // Sorting needs AllProperties, so it must run after CreatePropertyList.
      SortPropertiesEx();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// This method sort the properties into differnet categories. 
    /// Sorting must be implemented by the use of the special mv.acquire.Component.parent.name.
    /// </summary>
    private void SortPropertiesEx()
    {
      foreach (mv.acquire.Component tComponent in AllProperties)
      {
        // A component is put into a category by its parent's name matching the enum member's name;
        // components under any other parent appear only in the base Components collection.
        if (tComponent.parent.name == Convert.ToString(PropertyParent.Aoi))
        {
          ccAoi.Add(tComponent);
        }
        if (tComponent.parent.name == Convert.ToString(PropertyParent.Camera))
        {
          ccCamera.Add(tComponent);
        }
      }
    }
    #endregion

    #region Public Properties
    [System.ComponentModel.Category("Setting/Camera")]
    [System.ComponentModel.TypeConverter(typeof(PropListConverter))]
    public ComponentCollection Aoi
    {
      get { return ccAoi; }
    }
    [System.ComponentModel.Category("Setting/Camera")]
    [System.ComponentModel.TypeConverter(typeof(PropListConverter))]
    public ComponentCollection Camera
    {
      get { return ccCamera; }
    }
    #endregion
  }
}
