using System;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// An Uplift-Van slip plane: two circles joined by a horizontal part at the tangent line.
    /// </summary>
    public class SlidingDualCircle : SlidingCurve
    {
        /// <summary>
        /// Only X and Z of the centres are read.
        /// </summary>
        private GeometryPoint activeCircle = new GeometryPoint();
        private GeometryPoint passiveCircle = new GeometryPoint();
        private double tangentLine;
        private bool leftCircleIsActive;
        private int leftNumber;
        private int rightNumber;
        private double activeForce;
        private double activeForce0;
        private double passiveForce;
        private double passiveForce0;
        private double horizontalForce;
        private double horizontalForce0;
        private double drivingMomentActive;
        private double drivingMomentPassive;
        private double resistingMomentActive;
        private double resistingMomentPassive;

        /// <summary>
        /// Gets or sets the centre of the active circle.
        /// </summary>
        public GeometryPoint ActiveCircle
        {
            get { return activeCircle; }
            set { activeCircle = value; }
        }

        /// <summary>
        /// Gets or sets the centre of the passive circle.
        /// </summary>
        public GeometryPoint PassiveCircle
        {
            get { return passiveCircle; }
            set { passiveCircle = value; }
        }

        /// <summary>
        /// Gets or sets the level of the horizontal part.
        /// </summary>
        public double TangentLine
        {
            get { return tangentLine; }
            set { tangentLine = value; }
        }

        /// <summary>
        /// Gets or sets whether the left circle is the active one.
        /// </summary>
        public bool LeftCircleIsActive
        {
            get { return leftCircleIsActive; }
            set { leftCircleIsActive = value; }
        }

        /// <summary>
        /// Gets or sets the index of the last slice left of the left centre.
        /// </summary>
        public int LeftNumber
        {
            get { return leftNumber; }
            set { leftNumber = value; }
        }

        /// <summary>
        /// Gets or sets the index of the first slice right of the right centre.
        /// </summary>
        public int RightNumber
        {
            get { return rightNumber; }
            set { rightNumber = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal force of the active part (kN/m).
        /// </summary>
        public double ActiveForce
        {
            get { return activeForce; }
            set { activeForce = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal force of the active part in the first iteration (kN/m).
        /// </summary>
        public double ActiveForce0
        {
            get { return activeForce0; }
            set { activeForce0 = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal force of the passive part (kN/m).
        /// </summary>
        public double PassiveForce
        {
            get { return passiveForce; }
            set { passiveForce = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal force of the passive part in the first iteration (kN/m).
        /// </summary>
        public double PassiveForce0
        {
            get { return passiveForce0; }
            set { passiveForce0 = value; }
        }

        /// <summary>
        /// Gets or sets the resisting force along the horizontal part (kN/m).
        /// </summary>
        public double HorizontalForce
        {
            get { return horizontalForce; }
            set { horizontalForce = value; }
        }

        /// <summary>
        /// Gets or sets the resisting force along the horizontal part in the first iteration (kN/m).
        /// </summary>
        public double HorizontalForce0
        {
            get { return horizontalForce0; }
            set { horizontalForce0 = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment of the active part (kNm/m).
        /// </summary>
        public double DrivingMomentActive
        {
            get { return drivingMomentActive; }
            set { drivingMomentActive = value; }
        }

        /// <summary>
        /// Gets or sets the driving moment of the passive part (kNm/m).
        /// </summary>
        public double DrivingMomentPassive
        {
            get { return drivingMomentPassive; }
            set { drivingMomentPassive = value; }
        }

        /// <summary>
        /// Gets or sets the resisting moment of the active part (kNm/m).
        /// </summary>
        public double ResistingMomentActive
        {
            get { return resistingMomentActive; }
            set { resistingMomentActive = value; }
        }

        /// <summary>
        /// Gets or sets the resisting moment of the passive part (kNm/m).
        /// </summary>
        public double ResistingMomentPassive
        {
            get { return resistingMomentPassive; }
            set { resistingMomentPassive = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the active circle; setting it moves the tangent line.
        /// </summary>
        public double ActiveRadius
        {
            // The radius is the centre z less the tangent level, so the circle touches the tangent
            // line at its lowest point. Because both radii share the tangent line, setting one
            // changes the other. For example, centres at z 10 and 8 with the tangent at 2 give
            // radii 8 and 6; setting ActiveRadius to 7 moves the tangent to 3 and makes
            // PassiveRadius 5.
            get { return activeCircle.Z - tangentLine; }
            set { tangentLine = activeCircle.Z - value; }
        }

        /// <summary>
        /// Gets or sets the radius of the passive circle; setting it moves the tangent line.
        /// </summary>
        public double PassiveRadius
        {
            // Setting this moves the same tangent line, so ActiveRadius changes as well.
            get { return passiveCircle.Z - tangentLine; }
            set { tangentLine = passiveCircle.Z - value; }
        }

        /// <summary>
        /// Gets the x of the centre of the active circle.
        /// </summary>
        public double ActiveCircleCenterX
        {
            get { return activeCircle.X; }
        }

        /// <summary>
        /// Gets the z of the centre of the active circle.
        /// </summary>
        public double ActiveCircleCenterY
        {
            // Despite the Y in the name, this returns Z, as does PassiveCircleCenterY.
            get { return activeCircle.Z; }
        }

        /// <summary>
        /// Gets the x of the centre of the passive circle.
        /// </summary>
        public double PassiveCircleCenterX
        {
            get { return passiveCircle.X; }
        }

        /// <summary>
        /// Gets the z of the centre of the passive circle.
        /// </summary>
        public double PassiveCircleCenterY
        {
            get { return passiveCircle.Z; }
        }

        /// <summary>
        /// Sets LeftNumber and RightNumber from the slices and the two centres.
        /// </summary>
        public override void SetSliceIndices()
        {
            // The centres are ordered by x, so the indices do not depend on which circle is
            // active.
            double xLeft = Math.Min(activeCircle.X, passiveCircle.X);
            double xRight = Math.Max(activeCircle.X, passiveCircle.X);
            // These sentinels remain when no slice lies wholly left of the left centre (-1) or
            // wholly right of the right centre (Count). The geometry validator refuses both.
            leftNumber = -1;
            rightNumber = Slices.Count;
            for (int i = 0; i < Slices.Count; i++)
            {
                // The slices run left to right, so the last match wins: the rightmost slice ending
                // at or left of the left centre, within 0.001. For slices [0,2], [2,4], [4,6],
                // [6,8] and centres at 4 and 6, the result is leftNumber 1 and rightNumber 3.
                if (Slices[i].TopRightX <= xLeft + 0.001)
                {
                    leftNumber = i;
                }
                // The Count test keeps only the first slice that starts at or right of the right
                // centre.
                if (Slices[i].TopLeftX >= xRight - 0.001 && rightNumber == Slices.Count)
                {
                    rightNumber = i;
                }
            }
        }
    }
}
