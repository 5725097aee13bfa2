using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// Base for every wrapper around a native property tree handle. The handle is fixed at
	/// construction and -1 marks an instance that could not be created.
	/// </summary>
	public abstract class ComponentAccess
	{
		/// <summary>
		/// Pure internal handle enables indexed access, e.g. for SettingManager.
		/// </summary>
		protected internal readonly int hObj;

		protected string componentName { get { return ComponentAccess.getComponentName(hObj); } }

		//----------------------------------------------------	Properties

		public string name { get { return StringQuery.objName.getStr(hObj); } }

		public string displayName { get { return StringQuery.objDisplayName.getStr(hObj); } }

		public unsafe int changedCounter
		{
			get
			{
				int result;

				// A negative native result is an error. Zero and positive values pass through, and
				// the counter is returned as is.
				PropHandlingError errorCode = ComponentAccess.OBJ_GetChangedCounter(hObj, &result);
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetChangedCounter");
				}

				return result;
			}
		}

		public unsafe int changedCounterAttr
		{
			get
			{
				int result;

				// This follows the same rule as changedCounter: only a negative result throws.
				PropHandlingError errorCode = ComponentAccess.OBJ_GetChangedCounterAttr(hObj, &result);
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetChangedCounterAttr");
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the changed counter as value added to the attribute.
		/// 
		/// <remarks>
		/// The change counter (which itself is an attribute) contains the number of a changed attribute (e.g. a property value or a left-clicked
		/// command). That means this value is incremented each time an attribute in this component changes. Additionally itself gets increased.
		/// So the correct changed counters of the property can be obtained by
		/// <code>
		/// <![CDATA[
		/// int changedCounter = property.changedCounter;
		/// int changedCounterValue = property.changedCounterValue;
		/// ]]>
		/// </code>
		/// </remarks>
		/// </summary>
		public int changedCounterValue { get { return changedCounter - changedCounterAttr; } }

		/// <summary>
		/// Gets a value indicating whether this instance is ok. A component is not OK if the internal handle is -1.
		/// This can only happen, if the optional handle parameter or the base constructor was given to skip an exception in case of an error. 
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is ok; otherwise, <c>false</c>.
		/// </value>
		public bool isOK { get { return hObj != -1; } }

		//----------------------------------------------------	Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentAccess"/> class.
		/// </summary>
		/// <param name="hObj">The component internal handle.</param>
		protected ComponentAccess(int hObj)
		{
			// An invalid handle is logged rather than thrown, so the object still exists. Callers
			// must test isOK before using it.
			if (hObj == -1)
			{
				Trace.TraceError("Could not create component {0}; the given handle is invalid", this.GetType());
				this.hObj = -1;
				return;
			}

			this.hObj = hObj;

			// This runs only for a valid handle, so -1 never reaches the owner list check.
			HandleCheckModeExtension.check(HandleCheckMode.ownerList, hObj);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentAccess"/> class.
		/// </summary>
		/// <param name="hObj">The component internal handle.</param>
		/// <param name="componentType">Type of the component.</param>
		/// <exception cref="ellevo.acquire.AcquirePropHandlingException">Thrown if the types do not match.</exception>
		protected ComponentAccess(int hObj, ComponentType componentType)
			: this(hObj)
		{
			// The type check is skipped for an invalid handle. The base constructor has already
			// logged that case, so no second error is raised.
			if (this.isOK && !componentType.check(hObj))
			{
				// The handle is reset before throwing, so a partly built object never looks OK.
				this.hObj = -1;
				throw new AcquirePropHandlingException(PropHandlingError.PROPHANDLING_INVALID_PROP_VALUE_TYPE, hObj, "Constructor for a component of type '" + componentType + "'");
			}
		}

		//----------------------------------------------------	Helper methods

		#region DllImport methods

		//PROPHANDLING_RESULT PROPHANDLING_API OBJ_GetChangedCounter(HOBJ hObj, int* pChangedCounter);
		[DllImport("mvDeviceManager.dll")]
		private static extern unsafe PropHandlingError OBJ_GetChangedCounter(int hObj, int* pChangedCounter);

		//PROPHANDLING_RESULT PROPHANDLING_API OBJ_GetChangedCounterAttr(HOBJ hObj, int* pChangedCounter);
		[DllImport("mvDeviceManager.dll")]
		private static extern unsafe PropHandlingError OBJ_GetChangedCounterAttr(int hObj, int* pChangedCounter);

		#endregion DllImport methods

		// helper functions
		internal static string getComponentName(int hObj)
		{
			string name = hObj.getObjectName();
			// This gives an empty suffix for unnamed objects, so callers can append the result to
			// a message without a check.
			return name.Length > 0 ? " for component '" + name + "'" : string.Empty;
		}

		/// <summary>
		/// Builds a dotted path such as " for component 'Setting.Camera.Gain'" by walking parents
		/// until one has no handle or no name.
		/// </summary>
		internal static string getFullComponentName(int hObj)
		{
			string name = hObj.getObjectName();
			if (name.Length == 0)
			{
				return string.Empty;
			}

			List<string> ListNames = new List<string>();

			while (true)
			{
				int hParent = Component.getParentHandle(hObj);
				if (hParent == -1)
				{
					break;
				}

				string ParentName = hParent.getObjectName();
				if (ParentName.Length == 0)
				{
					break;
				}

				ListNames.Add(ParentName);

				hObj = hParent;
			}

			int ParentListIndex = ListNames.Count - 1;
			// Only the outermost ancestor is dropped, and only when it is named "root". An inner
			// list named "root" stays in the path.
			if (ParentListIndex >= 0 && ListNames[ParentListIndex] == "root")
			{
				ListNames.RemoveAt(ParentListIndex);
			}

			// Names were collected from child to parent, so they are reversed to read from root to
			// leaf.
			ListNames.Reverse();

			string ListName = string.Empty;

			foreach (string ItemName in ListNames)
			{
				ListName += ItemName + ".";
			}

			return " for component '" + ListName + name + "'";
		}
	}
}
