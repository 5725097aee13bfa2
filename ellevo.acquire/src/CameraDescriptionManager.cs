/*
 * Builds and caches typed wrappers for the camera descriptions listed under a device, sorted into
 * four families: Camera Link, digital, standard and non-standard. Every public accessor first
 * calls update, which compares the native list size with the size seen last time and wraps only
 * the entries past that point, so it relies on entries being appended at the end. Each new entry
 * goes into its family list and is indexed twice: by its Name property value in the family map,
 * and by its list entry name in the shared map. Lookups by name return null on a miss, while
 * getDescription turns a miss or an unknown prefix into an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

namespace ellevo.acquire
{
  //-----------------------------------------------------------------------------
  public class CameraDescriptionManager : ComponentList
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    private readonly int hDrv;
    /// <summary>
    /// Number of list entries already handled; update skips this many before wrapping new ones. It
    /// starts at 0, so the first access wraps the whole list.
    /// </summary>
    private int lastListSize;
    /// <summary>
    /// One list per family; an entry's position here is the index stored for it in both name maps.
    /// </summary>
    private readonly List<CameraDescriptionStandard> vStdDescriptions = new List<CameraDescriptionStandard>();
    private readonly List<CameraDescriptionNonStandard> vNonStdDescriptions = new List<CameraDescriptionNonStandard>();
    private readonly List<CameraDescriptionCameraLink> vCLDescriptions = new List<CameraDescriptionCameraLink>();
    private readonly List<CameraDescriptionDigital> vDigitalDescriptions = new List<CameraDescriptionDigital>();

    /// <summary>
    /// Family maps from a description's Name property value to its index in the matching family
    /// list. Dictionary.Add throws when a name repeats within one family.
    /// </summary>
    private readonly Dictionary<string, int> mStdNameToDescription = new Dictionary<string, int>();
    private readonly Dictionary<string, int> mNonStdNameToDescription = new Dictionary<string, int>();
    private readonly Dictionary<string, int> mCLNameToDescription = new Dictionary<string, int>();
    private readonly Dictionary<string, int> mDigitalNameToDescription = new Dictionary<string, int>();

    /// <summary>
    /// Maps each list entry's component name to its index within its own family list, so one index
    /// can refer to different entries in different families; locateDescription checks the family
    /// entry before trusting a hit.
    /// </summary>
    private readonly Dictionary<string, int> mListNameToDescription = new Dictionary<string, int>();

    /// <summary>
    /// Looks in the shared list-name map first, then in the family map. Because the shared map is
    /// not split by family, a hit there counts only if the entry at that index of the family list
    /// has that list entry name.
    /// </summary>
    private bool locateDescription(Dictionary<string, int> m, IReadOnlyList<CameraDescription> v, string name, out int index)
    //-----------------------------------------------------------------------------
    {
      update();
      // Example: a shared-map hit of index 2 for a Camera Link lookup counts only if
      // vCLDescriptions has at least 3 entries and entry 2 has that list name; otherwise the
      // family map decides. The cast reaches the inherited component name rather than the Name
      // property field that hides it.
      return (mListNameToDescription.TryGetValue(name, out index) && index < v.Count && ((ComponentAccess)v[index]).name == name) || m.TryGetValue(name, out index);
    }
    /// <summary>
    /// Appends the new wrapper and records its position under its Name value; update then files the
    /// returned index in the shared map as well.
    /// </summary>
    private static int typeSpecificUpdate<T>(T description, List<T> descriptions, Dictionary<string, int> map) where T : CameraDescription
    //-----------------------------------------------------------------------------
    {
      int index = descriptions.Count;
      descriptions.Add(description);
      map.Add(description.name, index);
      return index;
    }
    //-----------------------------------------------------------------------------
    private void update()
    //-----------------------------------------------------------------------------
    {
      // size is the current native entry count; if it equals lastListSize, there is nothing new to
      // wrap.
      int sz = size;
      if (lastListSize == sz) // no new item has been added
      {
        return;
      }

      // Example: with lastListSize 3 and size 5, the enumerator moves past the first three
      // entries, and the loop below wraps only the fourth and fifth.
      IEnumerator<ComponentList> e = componentListEnumerable.GetEnumerator();
      for (int i = 0; i < lastListSize; ++i)
      {
        e.MoveNext();
      }
      while (e.MoveNext())
      {
        ComponentList current = e.Current;

        int newIndex;
        // The first character of the content descriptor picks the family; the wrapper is built
        // from the entry's handle and the shared driver handle.
        switch (current.contentDescriptor[0])
        {
          case 'C':
            newIndex = typeSpecificUpdate(new CameraDescriptionCameraLink(hDrv, current.hObj), vCLDescriptions, mCLNameToDescription);
            break;
          case 'D':
            newIndex = typeSpecificUpdate(new CameraDescriptionDigital(hDrv, current.hObj), vDigitalDescriptions, mDigitalNameToDescription);
            break;
          case 'S':
            newIndex = typeSpecificUpdate(new CameraDescriptionStandard(hDrv, current.hObj), vStdDescriptions, mStdNameToDescription);
            break;
          case 'N':
            newIndex = typeSpecificUpdate(new CameraDescriptionNonStandard(hDrv, current.hObj), vNonStdDescriptions, mNonStdNameToDescription);
            break;
          // An unrecognized family is traced and skipped: it enters no family list and no shared
          // map, yet still counts toward lastListSize, so it is not visited again.
          default:
            Trace.TraceError("Error{0}: unrecognized camera family '{1}'", componentName, current.contentDescriptor);
            continue;
        }
        // Reached only for a recognized family; a repeated list entry name makes this Add throw
        // before lastListSize is updated.
        mListNameToDescription.Add(current.name, newIndex);
      }

      // Recorded after the loop, so a later size change resumes right after the entries handled
      // here.
      lastListSize = sz;
    }
    //-----------------------------------------------------------------------------
    public int CLCameraDescriptionCount { get { update(); return vCLDescriptions.Count; } }
    public int digitalCameraDescriptionCount { get { update(); return vDigitalDescriptions.Count; } }
    public int standardCameraDescriptionCount { get { update(); return vStdDescriptions.Count; } }
    public int nonStandardCameraDescriptionCount { get { update(); return vNonStdDescriptions.Count; } }
    /// <summary>
    /// Counts every list entry seen, including entries skipped for an unrecognized family, so it
    /// can exceed the sum of the four family counts.
    /// </summary>
    public int totalCameraDescriptionCount { get { update(); return lastListSize; } }

    /// <summary>
    /// Index lookups refresh the cache first; an index out of range throws
    /// ArgumentOutOfRangeException from the List indexer.
    /// </summary>
    public CameraDescriptionCameraLink cameraDescriptionCameraLink(int index) { update(); return vCLDescriptions[index]; }
    public CameraDescriptionDigital cameraDescriptionDigital(int index) { update(); return vDigitalDescriptions[index]; }
    public CameraDescriptionStandard cameraDescriptionStandard(int index) { update(); return vStdDescriptions[index]; }
    public CameraDescriptionNonStandard cameraDescriptionNonStandard(int index) { update(); return vNonStdDescriptions[index]; }

    //-----------------------------------------------------------------------------
    public CameraDescriptionCameraLink cameraDescriptionCameraLink(string name)
    //-----------------------------------------------------------------------------
    {
      int index;
      // The four name lookups differ only in the family passed to locateDescription; each returns
      // null when neither map has the name.
      if (!locateDescription(mCLNameToDescription, vCLDescriptions, name, out index)) { return null; }
      return vCLDescriptions[index];
    }

    //-----------------------------------------------------------------------------
    public CameraDescriptionDigital cameraDescriptionDigital(string name)
    //-----------------------------------------------------------------------------
    {
      int index;
      if (!locateDescription(mDigitalNameToDescription, vDigitalDescriptions, name, out index)) { return null; }
      return vDigitalDescriptions[index];
    }

    //-----------------------------------------------------------------------------
    public CameraDescriptionStandard cameraDescriptionStandard(string name)
    //-----------------------------------------------------------------------------
    {
      int index;
      if (!locateDescription(mStdNameToDescription, vStdDescriptions, name, out index)) { return null; }
      return vStdDescriptions[index];
    }

    //-----------------------------------------------------------------------------
    public CameraDescriptionNonStandard cameraDescriptionNonStandard(string name)
    //-----------------------------------------------------------------------------
    {
      int index;
      if (!locateDescription(mNonStdNameToDescription, vNonStdDescriptions, name, out index)) { return null; }
      return vNonStdDescriptions[index];
    }

    //-----------------------------------------------------------------------------
    private CameraDescription getDescr(string name)
    //-----------------------------------------------------------------------------
    {
      // The name's prefix selects the family: "Standard_", "NonStandard_", "CameraLink_" or
      // "Digital_". A matching first letter with a different prefix falls through to the
      // exception, and an empty name throws IndexOutOfRangeException at name[0].
      switch (name[0])
      {
        case 'S':
          if (name.StartsWith("Standard_")) { return cameraDescriptionStandard(name); }
          break;
        case 'N':
          if (name.StartsWith("NonStandard_")) { return cameraDescriptionNonStandard(name); }
          break;
        case 'C':
          if (name.StartsWith("CameraLink_")) { return cameraDescriptionCameraLink(name); }
          break;
        case 'D':
          if (name.StartsWith("Digital_")) { return cameraDescriptionDigital(name); }
          break;
      }
      throw new ArgumentException("Unknown camera family in name '" + name + "'");
    }

    //-----------------------------------------------------------------------------
    public CameraDescription getDescription(string name)
    //-----------------------------------------------------------------------------
    {
      CameraDescription description = getDescr(name);
      // A known prefix with no matching description comes back as null from the family lookup and
      // is reported here as an ArgumentException.
      if (description == null)
      {
        throw new ArgumentException("No camera description found with name '" + name + "'");
      }
      return description;
    }

    //-----------------------------------------------------------------------------
    public CameraDescriptionManager(Device device)
      : base(DeviceListType.cameraDescriptions.findList(device))
    //-----------------------------------------------------------------------------
    {
      // The base is bound to the device's camera description list; lastListSize 0 leaves all
      // wrapping to the first accessor call.
      hDrv = device.hDrv;
      lastListSize = 0;
    }
  //-----------------------------------------------------------------------------
  }
//-----------------------------------------------------------------------------
}
