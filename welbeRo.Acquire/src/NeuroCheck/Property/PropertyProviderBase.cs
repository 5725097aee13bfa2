/*
 * Collects the leaf properties and methods of an ellevo.acquire device into one flat collection
 * for a property grid and records the lists that hold them. CreatePropertyList walks the setting,
 * info and statistics trees through PopulatePropertyMap, which descends into nested lists, skips a
 * leaf whose name and parent name are already collected, and notes each new leaf's parent.
 * CreatePropertyList then reduces those parents to one ComponentList per distinct name in Parents.
 * GetPropertyFromName searches the flat collection afterwards.
 */
using System;
using System.Collections.Generic;

using ellevo.acquire;
using mv = ellevo;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// Base class of all property provider
  /// </summary>
  public class PropertyProviderBase
  {
    #region Public Fields
    /// <summary>
    /// Must be set before CreatePropertyList runs; the parameterless constructor leaves it unset.
    /// </summary>
    public mv.acquire.Device pDevice;
    public ComponentCollection AllProperties;
    public List<mv.acquire.ComponentList> Parents;
    #endregion

    #region Private Fields
    /// <summary>
    /// Parent list of each newly collected leaf, duplicates included; it is cleared at the end of
    /// CreatePropertyList.
    /// </summary>
    private List<mv.acquire.ComponentList> m_parents;
    /// <summary>
    /// Distinct parent names in first-seen order; they are not cleared between CreatePropertyList
    /// calls.
    /// </summary>
    private List<string> m_parentsName;
    private List<mv.acquire.ComponentList> m_listComps;
    #endregion

    #region Public Constructors
    public PropertyProviderBase()
    {
      m_parents = new List<mv.acquire.ComponentList>();
      Parents = new List<mv.acquire.ComponentList>();
      m_parentsName = new List<string>();
      m_listComps = new List<mv.acquire.ComponentList>();
    }

    public PropertyProviderBase(ref mv.acquire.Device device)
    {
      pDevice = device;
      m_parents = new List<mv.acquire.ComponentList>();
      Parents = new List<mv.acquire.ComponentList>();
      m_parentsName = new List<string>();
      m_listComps = new List<mv.acquire.ComponentList>();
      CreatePropertyList();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Example: leaves Width and Height under a list named "Aoi" give m_parents [Aoi, Aoi] and
    /// names [Aoi], so Parents ends with only the first "Aoi" list.
    /// </summary>
    public void CreatePropertyList()
    { 
      AllProperties = new ComponentCollection();
      PopulatePropertyMap(new mv.acquire.ComponentList(pDevice, DeviceListType.setting), DeviceListType.setting);
      PopulatePropertyMap(new mv.acquire.ComponentList(pDevice, DeviceListType.info), DeviceListType.info);
      PopulatePropertyMap(new mv.acquire.ComponentList(pDevice, DeviceListType.statistics), DeviceListType.statistics);

      Parents.Clear();
      int j;
      foreach (string tstr in m_parentsName)
      {
        j = 0;
        foreach (ComponentList tcl in m_parents)
        {
          if (tcl.name == tstr)
          {
            j = j + 1;
          }
          // j reaches 1 at the first list with this name, which is added before the inner loop
          // stops.
          if (j == 1)
          {
            Parents.Add(tcl);
            break;
          }
        }
        j = 0;
      }
      m_parents.Clear();
    }
    #endregion

    #region Public Methods
    public void PopulatePropertyMap(mv.acquire.ComponentList list, mv.acquire.DeviceListType listType)
    {
      bool alreadyCollected;
      int i;
      foreach (mv.acquire.Component tcomp in list.componentEnumerable)
      {
        if (tcomp.isList == true)
        {
          m_listComps.Add((mv.acquire.ComponentList)tcomp);
          PopulatePropertyMap((mv.acquire.ComponentList)tcomp, listType);
        }
        else if (tcomp.isProp || tcomp.isMeth == true)
        {
          alreadyCollected = false;
          // A leaf counts as already collected when one with the same name under a same-named
          // parent exists, so a property found in both the setting and info trees is kept once,
          // from the tree walked first.
          for (i = 0; i < AllProperties.Count; i++)
          {
            if (AllProperties[i].name == tcomp.name && AllProperties[i].parent.name == tcomp.parent.name)
            {
              alreadyCollected = true;
            }
          }
          if (alreadyCollected == false)
          {
            AllProperties.Add(tcomp);
            m_parents.Add(tcomp.parent); // for obtaining parents component.
          }
        }
      }
      // Also runs at every recursion level; Contains keeps each name once.
      foreach (mv.acquire.ComponentList tcomp in m_parents)
      {
        if (!m_parentsName.Contains(tcomp.name))
        {
          m_parentsName.Add(tcomp.name);
        }
      }
    }

    /// <summary>
    /// Get the mvComponent by the given component-name and component-parent-name or from the PropertyGrid comp only by the name
    /// </summary>
    /// <param name="propertyName">Component name</param>
    /// <param name="parent">Component parent name</param>
    /// <param name="comp">returned mvComponent</param>
    /// <returns>true if a component was found</returns>
    public bool GetPropertyFromName(string propertyName, string parent, out Component comp)
    {
      // The first pass requires both names to match; the second falls back to the first component
      // with the name alone, in collection order.
      foreach (Component tComponent in AllProperties)
      {
        if (tComponent.name == propertyName && tComponent.parent.name == parent)
        {
          comp = tComponent;
          return true;
        }
      }
      foreach (Component tComponent in AllProperties)
      {
        if (tComponent.name == propertyName)
        {
          comp = tComponent;
          return true;
        }
      }
      comp = null;
      return false;
    }
    #endregion

    #region Public Properties
    [System.ComponentModel.Category("Any Property")]
    [System.ComponentModel.TypeConverter(typeof(PropListConverter))]
    public ComponentCollection Components
    {
      get { return AllProperties; }
    }
    #endregion
  }
}
