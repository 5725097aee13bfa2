using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	internal static class ComponentSearchModeExtension
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetHandleEx")]
		private static extern PropHandlingError OBJ_GetHandleEx(int hList, string name, out int phObj, ComponentSearchMode searchMode, int maxSearchDepth);

		/// <summary>
		/// Searches the whole tree below hRoot, nearer levels first. Returns -1 when nothing is found,
		/// so the wrapper built from it is not OK.
		/// </summary>
		internal static int findComponent(this ComponentSearchMode searchMode, int hRoot, string name)
		{
			int hObj;
			if (!hasComponent(searchMode, hRoot, name, out hObj, 0))
			{
				Trace.TraceError("Component '{0}' not found{1}", name, ComponentAccess.getComponentName(hRoot));
			}
			return hObj;
		}

		/// <summary>
		/// Looks among the direct children of hRoot only.
		/// </summary>
		internal static bool hasComponent(this ComponentSearchMode searchMode, int hRoot, string name, out int hObj)
		{
			return hasComponent(searchMode, hRoot, name, out hObj, 1);
		}

		internal static bool hasComponent(this ComponentSearchMode searchMode, int hRoot, string name, out int hObj, int maxSearchDepth)
		{
			if (hRoot == -1 || OBJ_GetHandleEx(hRoot, name, out hObj, searchMode, maxSearchDepth) < 0)
			{
				hObj = -1;
				return false;
			}
			return true;
		}
	}
}
