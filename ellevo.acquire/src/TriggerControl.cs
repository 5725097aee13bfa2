/*
 * Wraps one trigger control list: mode and source are always bound, and the activation, divider,
 * delay, delay-lines and overlap properties only when the device has them, so those may be null.
 * triggerSoftware calls the native TriggerSoftware method or, when it is unusable, traces and
 * returns DMR_FEATURE_NOT_AVAILABLE as an int.
 */
#define TRACE

using System.Diagnostics;

namespace ellevo.acquire
{
	public sealed class TriggerControl : ComponentList
	{
		public readonly EnumPropertyI64<TriggerControlMode> triggerMode;
		public readonly PropertyI64 triggerSource;
		public readonly PropertyI64 triggerActivation;
		public readonly PropertyI triggerDivider;
		public readonly PropertyF triggerDelayAbs_us;
		public readonly PropertyI triggerDelayLines;
		public readonly EnumPropertyI64<DeviceTriggerOverlap> triggerOverlap;
		private readonly Method _triggerSoftware;

		public string description
		{
			get
			{
				return name;
			}
		}

		internal TriggerControl(int hList) : base(hList)
		{
			_triggerSoftware = new Method(hList, "TriggerSoftware@i");
			triggerMode = new EnumPropertyI64<TriggerControlMode>(hList, "TriggerMode");
			triggerSource = new PropertyI64(hList, "TriggerSource");
			int hProp;
			if (hasProperty("TriggerActivation", out hProp))
			{
				// This property is built by name on the list rather than from the handle found by
				// the check.
				triggerActivation = new PropertyI64(hList, "TriggerActivation");
			}
			if (hasProperty("TriggerDivider", out hProp))
			{
				triggerDivider = new PropertyI(hProp);
			}
			// Three names are tried in order, TriggerDelayAbs_us, then TriggerDelayAbs, then
			// TriggerDelay. The first one found fills triggerDelayAbs_us, and it stays null if
			// none exists.
			if (hasProperty("TriggerDelayAbs_us", out hProp))
			{
				triggerDelayAbs_us = new PropertyF(hProp);
			}
			else if (hasProperty("TriggerDelayAbs", out hProp))
			{
				triggerDelayAbs_us = new PropertyF(hProp);
			}
			else if (hasProperty("TriggerDelay", out hProp))
			{
				triggerDelayAbs_us = new PropertyF(hProp);
			}
			if (hasProperty("TriggerDelayLines", out hProp))
			{
				triggerDelayLines = new PropertyI(hProp);
			}
			if (hasProperty("TriggerOverlap", out hProp))
			{
				triggerOverlap = new EnumPropertyI64<DeviceTriggerOverlap>(hProp);
			}
		}

		public int triggerSoftware()
		{
			// The method's int result is returned unchanged, and no exception is thrown on either
			// path.
			if (_triggerSoftware.isOK)
			{
				return _triggerSoftware.call();
			}
			Trace.TraceError("Error{0}: triggerSoftware is not okay", componentName);
			return (int)DevMgrError.DMR_FEATURE_NOT_AVAILABLE;
		}
	}
}
