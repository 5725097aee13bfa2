using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// Holds the list below which components are looked up; -1 until a search base is given.
	/// </summary>
	public class ComponentLocatorBase
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetHandle")]
		private static extern PropHandlingError OBJ_GetHandle(int hList, string pathAndObjName, out int phObj);

		protected int searchBase = -1;

		public ComponentLocatorBase() { }

		public ComponentLocatorBase(int baselist)
		{
			searchBase = baselist;
		}

		/// <summary>
		/// The search base is the list at the given path below baselist, e.g. "Camera/AutoControlParameters".
		/// </summary>
		public ComponentLocatorBase(int baselist, string pathToSearchBase)
		{
			PropHandlingError errorCode = OBJ_GetHandle(baselist, pathToSearchBase, out searchBase);
			if (errorCode < 0)
			{
				searchBase = -1;
				throw new AcquirePropHandlingException(errorCode, baselist, "OBJ_GetHandle");
			}
		}
	}
}
