using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
	/// <summary>
	/// A native list node. Enumerating it walks the sibling chain that starts at its first child.
	/// </summary>
	public class ComponentList : Component, IEnumerable<int>
	{
		//----------------------------------------------------	Properties

		/// <summary>
		/// Gets the list size which is the number of components in this list.
		/// </summary>
		/// <value>
		/// The list size.
		/// </value>
		/// <exception cref="AcquirePropHandlingException">If the element count cannot be obtained.</exception>
		public unsafe int size
		{
			get
			{
				int result;

				// This is the native element count. recurseOverAllComponents uses it to tell an
				// empty list from a filled one.
				PropHandlingError errorCode = ComponentList.OBJ_GetElementCount(hObj, &result);
				if (errorCode < 0)
				{
					throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetElementCount");
				}

				return result;
			}
		}

		// helper properties
		private unsafe int firstChild
		{
			get
			{
				int result;

				PropHandlingError errorCode = ComponentList.OBJ_GetFirstChild(hObj, &result);
				if (errorCode < 0)
				{
					// Reading this property throws on native failure. Because of that, the
					// enumerables and GetEnumerator all fail at the point they are created, not
					// while iterating.
					throw new AcquirePropHandlingException(errorCode, this.hObj, "OBJ_GetFirstChild");
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the content descriptor of this component.
		/// </summary>
		/// <value>
		/// The component name, e.g. "SettingsRoot".
		/// </value>
		public string contentDescriptor { get { return StringQuery.listContentDescriptor.getStr(hObj); } }

		/// <summary>
		/// Gets the a tree viewing all components.
		/// </summary>
		/// <value>
		/// The component tree.
		/// </value>
		public string componentTree { get { return recurseOverAllComponents(0); } }

		//----------------------------------------------------	Enumerators

		// Helper enumerators
		private IEnumerable<Component> _componentEnumerable;
		/// <summary>
		/// Both enumerables are cached. They hold the first child handle read on first access, so a
		/// child added in front of it later is not seen.
		/// </summary>
		private IEnumerable<ComponentList> _componentListEnumerable;

		/// <summary>
		/// Gets an enumerable of <see cref="Component"/> objects of any type.
		/// </summary>
		/// <value>
		/// The component enumerable of <see cref="Component"/> objects.
		/// </value>
		public IEnumerable<Component> componentEnumerable
		{
			get
			{
				if (_componentEnumerable == null)
				{
					_componentEnumerable = new ComponentEnumerable<Component>(firstChild);
				}

				return _componentEnumerable;
			}
		}

		/// <summary>
		/// Gets an enumerable of <see cref="ComponentList"/> objects.
		/// </summary>
		/// <value>
		/// The component list enumerable.
		/// </value>
		public IEnumerable<ComponentList> componentListEnumerable
		{
			get
			{
				if (_componentListEnumerable == null)
				{
					_componentListEnumerable = new ComponentEnumerable<ComponentList>(firstChild);
				}

				return _componentListEnumerable;
			}
		}

		/// <summary>
		/// Gets an enumerator to iterate the list content.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator{T}"/> for the list content.
		/// </returns>
		public IEnumerator<int> GetEnumerator()
		{
			return new ComponentEnumerator<int>(firstChild);
		}

		/// <summary>
		/// Gets an enumerator to iterate the list content.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> for the list content.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator interface to objects of certain types. This enables using LINQ queries on the list content, e.g.
		/// </summary>
		/// <typeparam name="T"><see cref="int"/>, <see cref="Property"/>, <see cref="ComponentList"/>, <see cref="EnumPropertyI"/> or <see cref="EnumPropertyS"/></typeparam>
		/// <returns>ComponentEnumerator&lt;T&gt; for the given component type</returns>
		/// <example>
		/// from componentList in componentList.getEnumerable&lt;ComponentList&gt;() select ...
		/// </example>
		public IEnumerable<T> getEnumerable<T>()
		{
			// This is not cached, unlike the two properties above. Every call reads the first
			// child again.
			return new ComponentEnumerable<T>(firstChild);
		}

		/// <summary>
		/// Holds only the start handle. Each GetEnumerator call gives a fresh, independent walk
		/// from it.
		/// </summary>
		private class ComponentEnumerable<T> : IEnumerable<T>
		{
			private readonly int hObj;
			internal ComponentEnumerable(int hObj)
			{
				this.hObj = hObj;
			}
			public IEnumerator<T> GetEnumerator()
			{
				return new ComponentEnumerator<T>(hObj);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Walks siblings and skips any whose factory result is not a T. For T = int, the raw
		/// handle is yielded and no factory object is built.
		/// </summary>
		private class ComponentEnumerator<T> : IEnumerator<T>
		{
			private readonly int hFirstSibling;
			private int hNextSibling;

			private bool hasCurrent = false;
			internal ComponentEnumerator(int hObj)
			{
				hFirstSibling = hNextSibling = hObj;
				hasCurrent = false;
			}

			object IEnumerator.Current { get { return Current; } }
			public T Current
			{
				get
				{
					if (!hasCurrent)
						throw new InvalidOperationException("Error: ComponentEnumerator has no current element.");
					return _current;
				}
			}

			public bool MoveNext()
			{
				object candidate;
				do
				{
					// The walk ends at the first handle that fails the full check, which includes
					// the end-of-chain handle. It ends silently and never throws.
					if (!HandleCheckMode.full.silentCheck(hNextSibling))
					{
						hasCurrent = false;
						return false;
					}

					// The next handle is fetched before the type test. A skipped element still
					// moves the cursor forward, so the loop always makes progress.
					candidate = typeof(T) == typeof(int) ? (object)hNextSibling : ellevo.acquire.Component.factory(hNextSibling);
					hNextSibling = ComponentList.nextSibling(hNextSibling);
				} while (!(candidate is T));

				hasCurrent = true;
				// This is stored only after a match. Until the first successful MoveNext, Current
				// throws.
				_current = (T)candidate;

				return true;
			}

			public void Reset()
			{
				// Rewinds to the start handle captured at construction. The native first child is
				// not queried again.
				hNextSibling = hFirstSibling;
				hasCurrent = false;
			}

			public void Dispose()
			{ }

			private T _current;
		}

		//----------------------------------------------------	Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentList"/> class.
		/// </summary>
		/// <param name="hList">A <see cref="ComponentType.list"/> handle to initialize as <see cref="ComponentList"/>.</param>
		internal ComponentList(int hList)
			: base(hList, ComponentType.list)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentList"/> class
		/// by searching for lists of a certain name in a list tree.
		/// </summary>
		/// <param name="hRoot">The <see cref="ComponentList"/> to search in.</param>
		/// <param name="name">The name to search for.</param>
		public ComponentList(int hRoot, string name)
			: this(ComponentSearchMode.searchLists.findComponent(hRoot, name))
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentList"/> class
		/// by searching for a DeviceList in a Device.
		/// </summary>
		/// <param name="device">The <see cref="Device"/> to search in.</param>
		/// <param name="deviceListType">Type of the device list.</param>
		public ComponentList(Device device, DeviceListType deviceListType)
			: this(deviceListType.findList(device))
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentList"/> class
		/// by searching for a DeviceList of certain name in a Device.
		/// </summary>
		/// <param name="device">The <see cref="Device"/> to search in.</param>
		/// <param name="deviceListType">Type of the device list.</param>
		/// <param name="name">The name of the list to search for.</param>
		public ComponentList(Device device, DeviceListType deviceListType, string name)
			: this(deviceListType.findList(device), name)
		{ }

		//----------------------------------------------------	Helper methods

		#region DllImport methods

		[DllImport("mvDeviceManager.dll")]
		private static extern unsafe PropHandlingError OBJ_GetElementCount(int hObj, int* size);

		[DllImport("mvDeviceManager.dll")]
		private static extern unsafe PropHandlingError OBJ_GetFirstChild(int hObj, int* firstChild_hObj);

		[DllImport("mvDeviceManager.dll")]
		private static extern unsafe PropHandlingError OBJ_GetNextSibling(int hObj, int* nextSibling_hObj);

		#endregion DllImport methods

		private static unsafe int nextSibling(int hObj)
		{
			int result;

			PropHandlingError errorCode = ComponentList.OBJ_GetNextSibling(hObj, &result);
			if (errorCode < 0)
			{
				throw new AcquirePropHandlingException(errorCode, hObj, "OBJ_GetNextSibling");
			}

			return result;
		}

		// recursive helper method for 'componentTree' recursively going over the components where indentLevel indicates the hierarchy level.
		private string recurseOverAllComponents(int indentLevel)
		{
			// Two spaces per level, so level 2 gives four leading spaces.
			string indent = new string(' ', indentLevel * 2);
			string result = indent + name;

			string newLine = System.Environment.NewLine;

			// A list with size 0 prints "(empty list)" and its children are never enumerated.
			if (this.size > 0)
			{
				result += " (list)" + newLine;
				// Leaf lines sit one level deeper than the list's own name. Sub-lists compute
				// their own indent from indentLevel + 1.
				indent += "  ";
				foreach (Component child in this.componentEnumerable)
				{
					if (child.isList)
					{
						result += (child as ComponentList).recurseOverAllComponents(indentLevel + 1);
					}
					else if (child.isMeth)
					{
						result += indent + child.name + "  (method)" + newLine;
					}
					else
					{
						// When the property reads back as empty text, the component's ToString is
						// shown instead.
						string prop = (child as Property).readS();
						if (prop == string.Empty)
						{
							prop = child.ToString();
						}

						// Marked "(readonly)" when the writeAccess flag is clear.
						result += indent + child.name + " : " + prop + ((child.flags & ComponentFlag.writeAccess) == 0 ? "  (readonly)" : string.Empty) + newLine;
					}
				}
			}
			else
			{
				result += " (empty list)" + newLine;
			}

			return result;
		}

		/// <summary>
		/// Determines whether the list contains a <see cref="Property"/> with a certain name.
		/// Does not find properties in any subList.
		/// </summary>
		/// <param name="name">The name of the property to search for.</param>
		/// <param name="hProp">if set to <c>true</c> this member contains the found value.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="Property"/> is found; otherwise, <c>false</c>.
		/// </returns>
		public bool hasProperty(string name, out int hProp)
		{
			// This searches direct children only. When the method returns false, the value of
			// hProp comes from hasComponent.
			return ComponentSearchMode.searchProperties.hasComponent(hObj, name, out hProp);
		}

		/// <summary>
		/// Determines whether the list contains a <see cref="ComponentList"/> with a certain name.
		/// Does not find lists in any sub-list.
		/// </summary>
		/// <param name="name">The name of the list to search for.</param>
		/// <param name="hList">if set to <c>true</c> this member contains the found value.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ComponentList"/> is found; otherwise, <c>false</c>.
		/// </returns>
		public bool hasList(string name, out int hList)
		{
			return ComponentSearchMode.searchLists.hasComponent(hObj, name, out hList);
		}
	}
}
