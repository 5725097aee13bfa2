using System.Collections.Generic;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// The property providers' list of device components (properties, methods and lists), in the
  /// order they were collected.
  /// </summary>
  public class ComponentCollection : List<ellevo.acquire.Component>
  {
  }
}
