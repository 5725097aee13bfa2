using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// A node of the native property tree: a property, a list or a method. The handle's type is
	/// checked against the expected one when the wrapper is built.
	/// </summary>
	public abstract class Component : ComponentAccess
	{
		//----------------------------------------------------	Properties

		public ComponentType type { get { return ComponentTypeExtension.getType(hObj); } }

		public ComponentFlag flags
		{
			get
			{
				ComponentFlag result;
				PropHandlingError errorCode = OBJ_GetFlags(hObj, out result);
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetFlags");
				}
				return result;
			}
		}

		public bool isList { get { return (type & ComponentType.list) != 0; } }

		public bool isMeth { get { return (type & ComponentType.meth) != 0; } }

		public bool isProp { get { return (type & ComponentType.prop) != 0; } }

		/// <summary>
		/// True while the handle still refers to a component; this never throws.
		/// </summary>
		public bool isValid { get { return HandleCheckMode.full.silentCheck(hObj); } }

		public bool isWritable { get { return (flags & ComponentFlag.writeAccess) != 0; } }

		public bool isVisible { get { return (flags & ComponentFlag.invisible) == 0; } }

		public bool isDefault
		{
			get
			{
				int result;
				PropHandlingError errorCode = OBJ_IsDefault(hObj, out result);
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_IsDefault");
				}
				return result != 0;
			}
		}

		public string docString { get { return StringQuery.objDocString.getStr(hObj); } }

		public ComponentList parent { get { return new ComponentList(getParentHandle(hObj)); } }

		//----------------------------------------------------	Constructors

		protected Component(int hObj, ComponentType componentType)
			: base(hObj, componentType)
		{
		}

		//----------------------------------------------------	Methods

		public void throwIfInvalid()
		{
			HandleCheckMode.full.check(hObj);
		}

		/// <summary>
		/// Builds the wrapper that fits the handle's type.
		/// </summary>
		internal static object factory(int hObj)
		{
			switch (ComponentTypeExtension.getType(hObj))
			{
				case ComponentType.propInt:
					return new PropertyI(hObj);
				case ComponentType.propInt64:
					return new PropertyI64(hObj);
				case ComponentType.propFloat:
					return new PropertyF(hObj);
				case ComponentType.propString:
					return new PropertyS(hObj);
				case ComponentType.propPtr:
					return new PropertyPtr(hObj);
				case ComponentType.meth:
					return new Method(hObj);
				case ComponentType.list:
					return new ComponentList(hObj);
				default:
					throw new AcquirePropHandlingException(PropHandlingError.PROPHANDLING_INVALID_PROP_VALUE_TYPE, hObj, "Component.factory");
			}
		}

		/// <summary>
		/// Returns -1 when the component has no parent.
		/// </summary>
		internal static int getParentHandle(int hObj)
		{
			int hParent;
			if (hObj == -1 || OBJ_GetParent(hObj, out hParent) < 0)
			{
				return -1;
			}
			return hParent;
		}

		/// <summary>
		/// The top of the component's tree, which is the device for every list a device serves.
		/// </summary>
		internal static int getRootHandle(int hObj)
		{
			for (int hParent = getParentHandle(hObj); hParent != -1; hParent = getParentHandle(hObj))
			{
				hObj = hParent;
			}
			return hObj;
		}

		#region DllImport methods

		[DllImport("mvDeviceManager.dll")]
		private static extern PropHandlingError OBJ_GetFlags(int hObj, out ComponentFlag pFlags);

		[DllImport("mvDeviceManager.dll")]
		private static extern PropHandlingError OBJ_GetParent(int hObj, out int pParent);

		[DllImport("mvDeviceManager.dll")]
		private static extern PropHandlingError OBJ_IsDefault(int hObj, out int pResult);

		#endregion DllImport methods
	}
}
