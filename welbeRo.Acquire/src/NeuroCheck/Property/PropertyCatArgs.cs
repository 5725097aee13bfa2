using System;

namespace welbeRo.Acquire.NeuroCheck.Property
{
  /// <summary>
  /// Data of PropertyGridLabelItem.PropCollapse: whether the list row is now collapsed and its
  /// height at that moment.
  /// </summary>
  public class PropertyCatArgs : EventArgs
  {
    private bool m_collapsed;
    private int m_height;

    public PropertyCatArgs(bool collapsed, int height)
    {
      m_collapsed = collapsed;
      m_height = height;
    }

    public bool Collapsed { get { return m_collapsed; } }
    public int Height { get { return m_height; } }
  }
}
