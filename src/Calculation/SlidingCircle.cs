using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A slip circle for Bishop's method.
    /// </summary>
    public class SlidingCircle : SlidingCurve
    {
        /// <summary>
        /// The centre starts as a new point, so CircleCenterX can be read before a centre is
        /// assigned.
        /// </summary>
        private GeometryPoint center = new GeometryPoint();
        private double radius;
        private double drivingMoment;
        private double resistingMoment;
        /// <summary>
        /// This is kept apart from ResistingMoment and holds the first iteration's value, so it can
        /// be compared with the iterated result.
        /// </summary>
        private double resistingMomentUniterated;
        /// <summary>
        /// The soil, water and load moments are each a driving contribution of one source, all per
        /// metre run (kNm/m).
        /// </summary>
        private double soilMoment;
        private double waterMoment;
        private double loadMoment;

        /// <summary>
        /// Gets or sets the centre.
        /// </summary>
        public GeometryPoint Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// Gets or sets the radius.
        /// </summary>
        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment (kNm/m).
        /// </summary>
        public double DrivingMoment
        {
            get { return drivingMoment; }
            set { drivingMoment = value; }
        }

        /// <summary>
        /// Gets or sets the resisting moment (kNm/m).
        /// </summary>
        public double ResistingMoment
        {
            get { return resistingMoment; }
            set { resistingMoment = value; }
        }

        /// <summary>
        /// Gets or sets the resisting moment of the first iteration (kNm/m).
        /// </summary>
        public double ResistingMomentUniterated
        {
            get { return resistingMomentUniterated; }
            set { resistingMomentUniterated = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment of the soil weight (kNm/m).
        /// </summary>
        public double SoilMoment
        {
            get { return soilMoment; }
            set { soilMoment = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment of the water (kNm/m).
        /// </summary>
        public double WaterMoment
        {
            get { return waterMoment; }
            set { waterMoment = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment of the uniform loads (kNm/m).
        /// </summary>
        public double LoadMoment
        {
            get { return loadMoment; }
            set { loadMoment = value; }
        }

        /// <summary>
        /// Gets the x of the centre.
        /// </summary>
        public double CircleCenterX
        {
            // This reads through the centre field, so it follows any point later assigned to
            // Center.
            get { return center.X; }
        }
    }
}
