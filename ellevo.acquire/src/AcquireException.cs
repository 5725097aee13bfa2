using System;

namespace ellevo.acquire
{
	/// <summary>
	/// Base class for all Exceptions in ellevo.acquire.
	/// </summary>
	public class AcquireException : Exception
	{
		/// <summary>
		/// The device handle stored in the exception to identify the device causing the error.
		/// </summary>
		public readonly int hDev = -1;

		/// <summary>
		/// Gets a message that describes the current exception. If the device serial of the exception is not empty, it is attached to the message.
		/// </summary>
		/// <value>
		/// The error message that explains the reason for the exception, or an empty string("").
		/// </value>
		public override string Message
		{
			get
			{
				// An empty serial, for example when there is no device handle and hDev is -1,
				// leaves the message without a device prefix.
				string serial = deviceSerial;
				if (serial == string.Empty)
				{
					return base.Message;
				}
				else
				{
					return "Error for device " + serial + " : " + base.Message;
				}
			}
		}

		/// <summary>
		/// Gets the serial number of the device.
		/// </summary>
		/// <value>
		/// The serial number of the device which caused the exception.
		/// </value>
		public string deviceSerial { get { return hDev.getObjectName(); } }

		// Internal Constructors
		internal AcquireException(string errorString, int hDev) :
			base(errorString)
		{
			// The constructor without a device keeps the field default of -1.
			this.hDev = hDev;
		}

		internal AcquireException(string errorString) :
			base(errorString)
		{ }
	}

	/// <summary>
	/// Derived class from <see cref="AcquireException"/> for exceptions based on <see cref="PropHandlingError"/>s.
	/// </summary>
	public class AcquirePropHandlingException : AcquireException
	{
		/// <summary>
		/// The error code containing the reason for this exception.
		/// </summary>
		public readonly PropHandlingError errorCode;

		/// <summary>
		/// The component name stored in the exception to identify the component causing the error.
		/// </summary>
		public readonly string componentName = string.Empty; 

		/// <summary>
		/// Gets a message that describes the current exception. Attaches the component name and the <see cref="PropHandlingError"/> to the message.
		/// </summary>
		/// <value>
		/// The error message that explains the reason for the exception, or an empty string("").
		/// </value>
		public override string Message
		{
			get
			{
				// The errorString given to the constructor is the native function name, so
				// messages read like "OBJ_GetFirstChild returned <code> for component 'X'".
				return base.Message + " returned " + errorCode + (componentName == string.Empty ? string.Empty : " for component '" + componentName + "'");
			}
		}

		/// <summary>
		/// Errors are attributed to the root of the component's tree, which is treated as the
		/// device, while the component's own name is stored separately.
		/// </summary>
		internal AcquirePropHandlingException(PropHandlingError errorCode, int hObj, string errorString)
			: base(errorString, Component.getRootHandle(hObj))
		{
			this.errorCode = errorCode;
			componentName = hObj.getObjectName();
		}
	}

	/// <summary>
	/// Derived class from <see cref="AcquireException"/> for exceptions based on <see cref="DevMgrError"/>s.
	/// </summary>
	public class AcquireDevMgrException : AcquireException
	{
		/// <summary>
		/// The error code containing the reason for this exception.
		/// </summary>
		public readonly DevMgrError errorCode;

		/// <summary>
		/// Gets a message that describes the current exception. Attaches the <see cref="DevMgrError"/> to the message.
		/// </summary>
		/// <value>
		/// The error message that explains the reason for the exception, or an empty string("").
		/// </value>
		public override string Message
		{
			get
			{
				// The DevMgrError value is appended, so the message reads as "<call> returned
				// <code>".
				return base.Message + " returned " + errorCode;
			}
		}

		// Internal Constructor
		internal AcquireDevMgrException(DevMgrError errorCode, string errorString, Device device)
			: base(errorString, device.hDev)
		{
			this.errorCode = errorCode;
		}

		internal AcquireDevMgrException(DevMgrError errorCode, string errorString, int hDev)
			: base(errorString, hDev)
		{
			this.errorCode = errorCode;
		}

		internal AcquireDevMgrException(DevMgrError errorCode, string errorString)
			: base(errorString)
		{
			this.errorCode = errorCode;
		}
	}

	/// <summary>
	/// Derived class from <see cref="AcquireException"/> for exceptions based on <see cref="RequestResult"/>s.
	/// </summary>
	public class AcquireRequestResultException : AcquireException
	{
		/// <summary>
		/// The error code containing the reason for this exception.
		/// </summary>
		public readonly RequestResult errorCode;

		/// <summary>
		/// Gets a message that describes the current exception. Attaches the <see cref="RequestResult"/> to the message.
		/// </summary>
		/// <value>
		/// The error message that explains the reason for the exception, or an empty string("").
		/// </value>
		public override string Message
		{
			get
			{
				// The RequestResult value is appended in the same "<call> returned <code>" form.
				return base.Message + " returned " + errorCode;
			}
		}

		// Internal Constructor
		internal AcquireRequestResultException(RequestResult errorCode, string errorString, Device device)
			: base(errorString, device.hDev)
		{
			this.errorCode = errorCode;
		}
	}
}
