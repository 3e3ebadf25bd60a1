using System;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A vertical slice of the soil above a sliding curve.
    /// </summary>
    public class Slice : IComparable<Slice>
    {
        /// <summary>
        /// SlicesCreator first makes a slice with only its left side and then copies the right side
        /// from the next slice or sets it directly, so the right-side fields stay 0 until then.
        /// </summary>
        private double topLeftX;
        private double topLeftZ;
        private double topRightX;
        private double topRightZ;
        private double bottomLeftX;
        private double bottomLeftZ;
        private double bottomRightX;
        private double bottomRightZ;
        private double weight;
        private double effectiveStress;
        private double cohesion;
        private double phi;
        private double vPoreOnSurface;
        private double hPoreOnSurface;
        private double normalStress;
        private double shearStress;
        private double rightForceY;

        /// <summary>
        /// Gets or sets the x of the top left corner.
        /// </summary>
        public double TopLeftX
        {
            get { return topLeftX; }
            set { topLeftX = value; }
        }

        /// <summary>
        /// Gets or sets the z of the top left corner.
        /// </summary>
        public double TopLeftZ
        {
            get { return topLeftZ; }
            set { topLeftZ = value; }
        }

        /// <summary>
        /// Gets or sets the x of the top right corner.
        /// </summary>
        public double TopRightX
        {
            get { return topRightX; }
            set { topRightX = value; }
        }

        /// <summary>
        /// Gets or sets the z of the top right corner.
        /// </summary>
        public double TopRightZ
        {
            get { return topRightZ; }
            set { topRightZ = value; }
        }

        /// <summary>
        /// Gets or sets the x of the bottom left corner.
        /// </summary>
        public double BottomLeftX
        {
            get { return bottomLeftX; }
            set { bottomLeftX = value; }
        }

        /// <summary>
        /// Gets or sets the z of the bottom left corner.
        /// </summary>
        public double BottomLeftZ
        {
            get { return bottomLeftZ; }
            set { bottomLeftZ = value; }
        }

        /// <summary>
        /// Gets or sets the x of the bottom right corner.
        /// </summary>
        public double BottomRightX
        {
            get { return bottomRightX; }
            set { bottomRightX = value; }
        }

        /// <summary>
        /// Gets or sets the z of the bottom right corner.
        /// </summary>
        public double BottomRightZ
        {
            get { return bottomRightZ; }
            set { bottomRightZ = value; }
        }

        /// <summary>
        /// Gets or sets the weight of the soil in the slice (kN/m).
        /// </summary>
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        /// <summary>
        /// Gets or sets the vertical effective stress at the middle of the bottom (kPa).
        /// </summary>
        public double EffectiveStress
        {
            get { return effectiveStress; }
            set { effectiveStress = value; }
        }

        /// <summary>
        /// Gets or sets the cohesion at the bottom (kPa).
        /// </summary>
        public double Cohesion
        {
            get { return cohesion; }
            set { cohesion = value; }
        }

        /// <summary>
        /// Gets or sets the friction angle at the bottom (degrees).
        /// </summary>
        public double Phi
        {
            get { return phi; }
            set { phi = value; }
        }

        /// <summary>
        /// Gets or sets the vertical force of free water on the top, z up (kN/m).
        /// </summary>
        public double VPoreOnSurface
        {
            get { return vPoreOnSurface; }
            set { vPoreOnSurface = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal force of free water on the top (kN/m).
        /// </summary>
        public double HPoreOnSurface
        {
            get { return hPoreOnSurface; }
            set { hPoreOnSurface = value; }
        }

        /// <summary>
        /// Gets or sets the normal stress on the bottom found (kPa).
        /// </summary>
        public double NormalStress
        {
            get { return normalStress; }
            set { normalStress = value; }
        }

        /// <summary>
        /// Gets or sets the shear stress on the bottom found (kPa).
        /// </summary>
        public double ShearStress
        {
            get { return shearStress; }
            set { shearStress = value; }
        }

        /// <summary>
        /// Gets or sets the level where the interslice force acts on the right side (Spencer).
        /// </summary>
        public double RightForceY
        {
            get { return rightForceY; }
            set { rightForceY = value; }
        }

        /// <summary>
        /// Gets the x of the middle.
        /// </summary>
        public double XCenter
        {
            // Uses the top corners only; SlicesCreator gives the top and bottom of each side the
            // same x. Example: 2 and 4 give 3.
            get { return 0.5 * (topLeftX + topRightX); }
        }

        /// <summary>
        /// Gets the z of the middle of the top.
        /// </summary>
        public double ZCenterTop
        {
            get { return 0.5 * (topLeftZ + topRightZ); }
        }

        /// <summary>
        /// Gets the angle of the bottom (radians), positive when it rises to the right.
        /// </summary>
        public double BottomAngle
        {
            // Atan2 keeps the sign and also handles a vertical bottom. Example: left (0, 0) and
            // right (2, -1) give atan2(-1, 2) ≈ -0.464.
            get { return Math.Atan2(bottomRightZ - bottomLeftZ, bottomRightX - bottomLeftX); }
        }

        /// <summary>
        /// Gets the length of the bottom.
        /// </summary>
        public double ArcLength
        {
            // The bottom is straight, so this is the chord length: the same corners give √5 ≈
            // 2.236.
            get { return HelpFunctions.Distance2D(bottomLeftX, bottomLeftZ, bottomRightX, bottomRightZ); }
        }

        /// <summary>
        /// Compares slices by the x of their left side.
        /// </summary>
        /// <param name="other">The slice to compare with.</param>
        /// <returns>Less than zero when this slice lies more to the left.</returns>
        public int CompareTo(Slice other)
        {
            // Slices with equal left x compare as 0. A null other throws NullReferenceException,
            // because its field is read directly.
            return topLeftX.CompareTo(other.topLeftX);
        }
    }
}
