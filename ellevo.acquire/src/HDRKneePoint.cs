namespace ellevo.acquire
{
    /// <summary>
    /// A class that represents an HDR knee point.
    /// </summary>
    public class HDRKneePoint : ComponentList
    {
        /// <returns>The control voltage in millivolts.</returns>
        public readonly PropertyI HDRControlVoltage_mV;
        /// <returns>The exposure time in parts per million of full scale.</returns>
        public readonly PropertyI HDRExposure_ppm;

        internal HDRKneePoint(int hList) : base(hList)
        {
            // hObj is the handle stored by the base constructor from hList, so it must be set
            // before these lookups run.
            HDRControlVoltage_mV = new PropertyI(hObj, "HDRControlVoltage_mV");
            HDRExposure_ppm = new PropertyI(hObj, "HDRExposure_ppm");
        }
    }
}
