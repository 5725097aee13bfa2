
/*
 * Extension methods that let code holding a Component ask for its parent or root handle; both
 * delegate to Component's static helpers, and the parent handle is -1 when there is none.
 */
namespace ellevo.acquire
{
  //-----------------------------------------------------------------------------
  internal static class ComponentExtension
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    internal static int rootHandle(this Component component) { return Component.getRootHandle(component.hObj); }
    internal static int parentHandle(this Component component) { return Component.getParentHandle(component.hObj); }
    //-----------------------------------------------------------------------------
  }
//-----------------------------------------------------------------------------
}
