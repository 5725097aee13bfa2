using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ellevo.acquire
{
    /// <summary>
    /// A class that allows control of the HDR camera functions.
    /// </summary>
    public class HDRControl : ComponentList
    {
        /// <summary>
        /// The HDR Mode.
        /// </summary>
        public readonly EnumPropertyI<CameraHDRMode> HDRMode;

        /// <summary>
        /// The HDR Knee points.
        /// </summary>
        public readonly ReadOnlyCollection<HDRKneePoint> kneePoints;

        /// <returns>The number of knee points in use for HDR mode.</returns>
        public readonly PropertyI HDRKneePointCount;

        /// <returns>Whether HDR is enabled or not.</returns>
        public readonly PropertyBool HDREnable;

        /// <returns>The HDR <see cref="HDRKneePoint"/> of knee point <paramref name="i"/>.</returns>
        public HDRKneePoint getHDRKneePoint(int i)
        {
            // The index is into the knee points found at construction. An index beyond that count
            // throws ArgumentOutOfRangeException.
            return kneePoints[i];
        }

        /// <summary>
        /// Knee points are collected once here. Later changes in the driver's member count are not
        /// reflected in kneePoints.
        /// </summary>
        internal HDRControl(int hObj) : base(hObj)
        {
            HDREnable = new PropertyBool(hObj, "HDREnable");
            HDRMode = new EnumPropertyI<CameraHDRMode>(hObj, "HDRMode");
            HDRKneePointCount = new PropertyI(hObj, "HDRKneePointCount");
            List<HDRKneePoint> kneePointList = new List<HDRKneePoint>();
            int hKPGrp;
            // The "HDRKneePoints" sub-list is optional. Without it, kneePoints is an empty
            // collection rather than null.
            if (hasList("HDRKneePoints", out hKPGrp))
            {
                ComponentList kneePointGroup = new ComponentList(hKPGrp);
                foreach (int hMem in kneePointGroup)
                {
                    // Each member handle of the group becomes one knee point, kept in the group's
                    // enumeration order.
                    kneePointList.Add(new HDRKneePoint(hMem));
                }
            }
            // The list is exposed read-only, so callers cannot add or remove knee points.
            kneePoints = kneePointList.AsReadOnly();
        }
    }
}
