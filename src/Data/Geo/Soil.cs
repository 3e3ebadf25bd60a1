namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A soil with its unit weights and strength parameters.
    /// </summary>
    public class Soil
    {
        private string name;
        private double abovePhreaticLevel;
        private double belowPhreaticLevel;
        private double cohesion;
        private double frictionAngle;
        private DilatancyType dilatancyType;
        private ShearStrengthModel shearStrengthModel;
        private bool usePop;
        private double poP;
        private double ocr = 1.0;
        private double cuTop;
        private double cuBottom;
        private double ratioCuPc;
        private double strengthIncreaseExponent;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the unit weight above the phreatic line (kN/m3).
        /// </summary>
        public double AbovePhreaticLevel
        {
            get { return abovePhreaticLevel; }
            set { abovePhreaticLevel = value; }
        }

        /// <summary>
        /// Gets or sets the unit weight below the phreatic line (kN/m3).
        /// </summary>
        public double BelowPhreaticLevel
        {
            get { return belowPhreaticLevel; }
            set { belowPhreaticLevel = value; }
        }

        /// <summary>
        /// Gets or sets the cohesion (kPa).
        /// </summary>
        public double Cohesion
        {
            get { return cohesion; }
            set { cohesion = value; }
        }

        /// <summary>
        /// Gets or sets the friction angle (degrees).
        /// </summary>
        public double FrictionAngle
        {
            get { return frictionAngle; }
            set { frictionAngle = value; }
        }

        /// <summary>
        /// Gets or sets the dilatancy relative to the friction angle.
        /// </summary>
        public DilatancyType DilatancyType
        {
            get { return dilatancyType; }
            set { dilatancyType = value; }
        }

        /// <summary>
        /// Gets or sets the shear strength model.
        /// </summary>
        public ShearStrengthModel ShearStrengthModel
        {
            get { return shearStrengthModel; }
            set { shearStrengthModel = value; }
        }

        /// <summary>
        /// Gets or sets whether the soil's own POP is used.
        /// </summary>
        public bool UsePop
        {
            get { return usePop; }
            set { usePop = value; }
        }

        /// <summary>
        /// Gets or sets the pre-overburden pressure (kPa).
        /// </summary>
        public double PoP
        {
            get { return poP; }
            set { poP = value; }
        }

        /// <summary>
        /// Gets or sets the overconsolidation ratio.
        /// </summary>
        public double Ocr
        {
            get { return ocr; }
            set { ocr = value; }
        }

        /// <summary>
        /// Gets or sets the measured undrained shear strength at the top of the layer (kPa).
        /// </summary>
        public double CuTop
        {
            get { return cuTop; }
            set { cuTop = value; }
        }

        /// <summary>
        /// Gets or sets the measured undrained shear strength at the bottom of the layer (kPa).
        /// </summary>
        public double CuBottom
        {
            get { return cuBottom; }
            set { cuBottom = value; }
        }

        /// <summary>
        /// Gets or sets the shear strength ratio S of the SuCalculated model.
        /// </summary>
        public double RatioCuPc
        {
            get { return ratioCuPc; }
            set { ratioCuPc = value; }
        }

        /// <summary>
        /// Gets or sets the strength increase exponent m of the SuCalculated model.
        /// </summary>
        public double StrengthIncreaseExponent
        {
            get { return strengthIncreaseExponent; }
            set { strengthIncreaseExponent = value; }
        }
    }
}
