namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Models of the shear strength of a soil.
    /// </summary>
    public enum ShearStrengthModel
    {
        /// <summary>
        /// Drained: cohesion and friction angle.
        /// </summary>
        PhiC,

        /// <summary>
        /// Undrained: the shear strength ratio S and exponent m on the effective stress and overconsolidation.
        /// </summary>
        SuCalculated,

        /// <summary>
        /// Undrained: a measured shear strength from the top to the bottom of the layer.
        /// </summary>
        Cpot,

        /// <summary>
        /// SuCalculated where the phreatic line lies above the bottom of the area, else PhiC.
        /// </summary>
        FixedPhreaticLine
    }
}
