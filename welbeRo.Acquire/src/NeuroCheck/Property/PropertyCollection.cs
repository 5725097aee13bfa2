using System.Collections.Generic;

using ellevo.acquire;
using mv = ellevo;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// This class provides the functionality to update the property configuration GUI.
  /// </summary>
  public class PropertyCollection
  {
    #region Private Fields
    /// <summary>
    /// The constructor that takes no argument leaves this null, so GetComponentList then builds its
    /// lists on a null device.
    /// </summary>
    public mv.acquire.Device m_device;
    #endregion //Private Fields

    #region Public Constructors
    public PropertyCollection()
    {
    }

    public PropertyCollection(ref mv.acquire.Device device)
    {
      m_device = device;
    }
    #endregion // Public Constructors

    #region Public Methods
    /// <summary>
    /// This method returns the property list (ComponentList) for specified MvDevicePropertyList
    /// </summary>
    /// <param name="propList">MvDevicePropertyList enum</param>
    /// <returns>the componentlist</returns>
    public ComponentList GetComponentList(PSMvDevicePropertyList propList)
    {
      // Each enum value maps to one DeviceListType, and a new ComponentList is built on every
      // call, so nothing is cached between calls.
      switch (propList)
      {
        case PSMvDevicePropertyList.Setting: return new ComponentList(m_device, DeviceListType.setting);
        case PSMvDevicePropertyList.Info: return new ComponentList(m_device, DeviceListType.info);
        case PSMvDevicePropertyList.Requests: return new ComponentList(m_device, DeviceListType.request);
        case PSMvDevicePropertyList.Statistics: return new ComponentList(m_device, DeviceListType.statistics);
        case PSMvDevicePropertyList.SystemSettings: return new ComponentList(m_device, DeviceListType.systemSettings);
      }
      // Any PSMvDevicePropertyList value without a case here yields null, so callers must check
      // for it.
      return null;
    }
    #endregion // Public Methods

    #region Private Methods
    /// <summary>
    /// This function reads any mv.acquire.Component recursive and writes it in a list
    /// </summary>
    /// <param name="list">the mv.acquire.list which should be converted.</param>
    /// <param name="listType">the property type</param>
    /// <param name="compList">flattend output list</param>
    private void PopulatePropertyMap(mv.acquire.ComponentList list, DeviceListType listType, ref List<Component> compList)
    {
      // Sub-lists are added before their own children, so the output lists every list ahead of its
      // members, in depth-first order.
      foreach (mv.acquire.Component tcomponent in list.componentEnumerable)
      { 
        if (tcomponent.isList == true)
        {
          compList.Add((mv.acquire.ComponentList)tcomponent);
          PopulatePropertyMap((mv.acquire.ComponentList)tcomponent, listType, ref compList);
        }
        else if (tcomponent.isProp || tcomponent.isMeth == true)             
        {
          // A property and a method are both leaves here; components that are neither a list, a
          // property nor a method are skipped.
          compList.Add(tcomponent);
        }
      }
    }

    #endregion // Private Methods
  }
}
