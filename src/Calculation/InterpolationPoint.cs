using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// contains the stresses in a point
    /// </summary>
    public class InterpolationPoint
    {
        public InterpolationPoint()
        {
            // The daily stress set starts out not in use; the normal set keeps its default values.
            StressesDaily.UseDaily = false;
        }

        /// <summary>
        /// Copies the coordinates, both stress sets and AanpasPore from the given point. SuMeasured
        /// and PorePressureDueToDegreeofConsolidationLoad keep their default of zero.
        /// </summary>
        public InterpolationPoint(InterpolationPoint point)
        {
            xCoordinate = point.XCoordinate;
            zCoordinate = point.ZCoordinate;
            CopyStressdata(point);
        }

        /// <summary>
        /// Value type: assigning a Stresses copies all its fields, so two points never share one
        /// stress set.
        /// </summary>
        internal struct Stresses
        {
            /// <summary>
            /// normal soil stress
            /// </summary>
            private double soilStress;

            /// <summary>
            /// total stress
            /// </summary>
            private double totalStress;

            /// <summary>
            /// effective stress
            /// </summary>
            private double effectiveStress;

            /// <summary>
            /// pore pressure from pressure line model in (free) water
            /// </summary>
            private double pnLinePore;

            /// <summary>
            /// total pore pressure in (free) water
            /// </summary>
            private double totalPore;

            /// <summary>
            /// bool to indicate to which stress is connected to this point
            /// </summary>
            private bool useDaily;

            public double SoilStress
            {
                get
                {
                    return soilStress;
                }
                set
                {
                    soilStress = value;
                }
            }

            public double TotalStress
            {
                get
                {
                    return totalStress;
                }
                set
                {
                    totalStress = value;
                }
            }

            public double EffectiveStress
            {
                get
                {
                    return effectiveStress;
                }
                set
                {
                    effectiveStress= value;
                }
            }

            public double PnLinePore
            {
                get
                {
                    return pnLinePore;
                }
                set
                {
                    pnLinePore = value;
                }
            }

            public double TotalPore
            {
                get
                {
                    return totalPore;
                }
                set
                {
                    totalPore = value;
                }
            }

            public bool UseDaily
            {
                get
                {
                    return useDaily;
                }
                set
                {
                    useDaily = value;
                }
            }
        }

        /// <summary>
        /// Read and written only through PorePressureDueToDegreeofConsolidationLoad.
        /// </summary>
        private double porePressureDueToDegreeofConsolidationLoad; // degree of consolidation
        private double aanpasPore; //adjusted pore pressure for degreeOfconsolidation and uplift
        private double suMeasured;
        private double xCoordinate; // x coordinate of this point
        private double zCoordinate; // z coordinate of this point
        /// <summary>
        /// Fields, not properties, so callers can change members of the struct in place, as the
        /// constructor does with StressesDaily.UseDaily.
        /// </summary>
        internal Stresses StressesNormal;
        internal Stresses StressesDaily;

        /// <summary>
        /// specific x coordinate of interpolation point
        /// </summary>
        public double XCoordinate
        {
            get
            {
                return xCoordinate;
            }
            set
            {
                xCoordinate = value;
            }
        }

        /// <summary>
        ///  specific Z coordinate
        /// </summary>
        public double ZCoordinate
        {
            get
            {
                return zCoordinate;
            }
            set
            {
                zCoordinate = value;
            }
        }

        public double SuMeasured
        {
            get
            {
                return suMeasured;
            }
            set
            {
                suMeasured = value;
            }
        }

        public double AanpasPore
        {
            get
            {
                return aanpasPore;
            }
            set
            {
                aanpasPore = value;
            }
        }

        /// <summary>
        /// PorePressureFreeWater due to degree of consolidation (Su-waarden),
        /// this is before the final safety assessment, described by formulas 5 and 6
        /// </summary>
        public double PorePressureDueToDegreeofConsolidationLoad
        {
            get
            {
                return porePressureDueToDegreeofConsolidationLoad;
            }

            set
            {
                porePressureDueToDegreeofConsolidationLoad = value;
            }
        }

        /// <summary>
        /// Struct assignment copies the values, so later changes to the source point do not reach
        /// this point. The coordinates are not copied here.
        /// </summary>
        public void CopyStressdata(InterpolationPoint point)
        {
            StressesNormal = point.StressesNormal;
            StressesDaily = point.StressesDaily;
            aanpasPore = point.AanpasPore;
        }
     }
}
