using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The water pressures in the soil: the phreatic line and the waternet lines with their head lines.
    /// </summary>
    public class Waternet
    {
        private string name;
        private double unitWeight = 9.81;
        private PhreaticLine phreaticLine;
        private readonly List<WaternetLine> waternetLineList = new List<WaternetLine>();
        private readonly List<HeadLine> headLineList = new List<HeadLine>();

        /// <summary>
        /// A waternet line met by a vertical.
        /// </summary>
        public class IntersectWaterLine
        {
            private double z;
            private WaternetLine waterLine;
            private HeadLine headLine;

            /// <summary>
            /// Gets or sets the level where the vertical meets the waternet line.
            /// </summary>
            public double Z
            {
                get { return z; }
                set { z = value; }
            }

            /// <summary>
            /// Gets or sets the waternet line met.
            /// </summary>
            public WaternetLine WaterLine
            {
                get { return waterLine; }
                set { waterLine = value; }
            }

            /// <summary>
            /// Gets or sets the head line of the waternet line met.
            /// </summary>
            public HeadLine HeadLine
            {
                get { return headLine; }
                set { headLine = value; }
            }
        }

        /// <summary>
        /// Gets or sets the name; "WaternetDaily" marks the waternet of daily conditions.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the unit weight of water (kN/m3).
        /// </summary>
        public double UnitWeight
        {
            get { return unitWeight; }
            set { unitWeight = value; }
        }

        /// <summary>
        /// Gets or sets the phreatic line.
        /// </summary>
        public PhreaticLine PhreaticLine
        {
            get { return phreaticLine; }
            set { phreaticLine = value; }
        }

        /// <summary>
        /// Gets the waternet lines.
        /// </summary>
        public List<WaternetLine> WaternetLineList
        {
            get { return waternetLineList; }
        }

        /// <summary>
        /// Gets the head lines.
        /// </summary>
        public List<HeadLine> HeadLineList
        {
            get { return headLineList; }
        }

        /// <summary>
        /// Gets the waternet lines met by the vertical at x.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>One item for each level where the vertical meets a waternet line.</returns>
        public List<IntersectWaterLine> IntersectListOnlyWaterlines(double x)
        {
            var result = new List<IntersectWaterLine>();
            foreach (WaternetLine waternetLine in waternetLineList)
            {
                if (waternetLine.GetMinX() <= x && waternetLine.GetMaxX() >= x)
                {
                    foreach (double z in waternetLine.GetAllZatXForLine(x))
                    {
                        result.Add(new IntersectWaterLine { Z = z, WaterLine = waternetLine, HeadLine = waternetLine.HeadLine });
                    }
                }
            }
            return result;
        }
    }
}
