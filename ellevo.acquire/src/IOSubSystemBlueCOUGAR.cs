namespace ellevo.acquire
{
	//-----------------------------------------------------------------------------
	public class IOSubSystemBlueCOUGAR : IOSubSystemCommon
	//-----------------------------------------------------------------------------
	{
		/// <summary>
		/// This property monitors threshold voltage to indicate a high level for digital inputs. Hardware implementations might vary. If signal voltage levels should exceed 12 volts (up to 24 volts), the property <i>DigitalInputThreshold_mV</i> should be set to high (<i>2000 mV</i>).<br>
		/// This feature is part of the settings list <i>Camera<b>IOControl</b></i>.
		/// </summary>
		/// <group name="category.IOSubSystem.DigitalInputs">Digital inputs handling</group>
		public readonly PropertyI digitalInputThreshold_mV;	///<param group="category.IOSubSystem.DigitalInputs"></param>

		internal IOSubSystemBlueCOUGAR(Device device) : base(device)
		{
			// The threshold property stays null if the IOSubSystem list is missing.
			if (this.isOK)
			{
				this.digitalInputThreshold_mV = new PropertyI(this.hObj, "DigitalInputThreshold_mV");
			}
		}
	} // class IOSubSystemBlueCOUGAR
}
