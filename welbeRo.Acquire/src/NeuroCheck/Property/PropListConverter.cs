using System;
using System.ComponentModel;
using System.Globalization;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// Type converter of the property providers' ComponentCollection properties: the collection
  /// expands into its members and reads as its component count.
  /// </summary>
  public class PropListConverter : ExpandableObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      ComponentCollection components = value as ComponentCollection;
      if (destinationType == typeof(string) && components != null)
        return components.Count.ToString() + " components";
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
