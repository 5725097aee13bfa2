/*
 * Steps from a list handle to its first child handle through the native OBJ_GetFirstChild call.
 * Each step returns a new iterator and leaves this one unchanged.
 */
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// A cursor on one component of a list.
	/// </summary>
	public class ComponentIterator
	{
		[DllImport("mvDeviceManager.dll", EntryPoint = "OBJ_GetFirstChild")]
		private static extern PropHandlingError OBJ_GetFirstChild(int hObj, out int firstChild_hObj);

		public readonly int hObj;

		public ComponentIterator(ComponentList list) : this(list.hObj) { }

		private ComponentIterator(int hObj)
		{
			this.hObj = hObj;
		}

		public ComponentIterator firstChild
		{
			get
			{
				int result;
				PropHandlingError errorCode = OBJ_GetFirstChild(hObj, out result);
				// A negative error code throws, so a list without children surfaces as an
				// exception rather than a null iterator.
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetFirstChild");
				}
				return new ComponentIterator(result);
			}
		}
	}
}
