/*
 * Checks the two sliding-curve validators with hand-made curves that carry only a left point, a
 * right point and one slice.
 */
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    public class ValidatorTests
    {
        [Fact]
        public void SlidingCurveValidator_EntryLimits_RefuseLeftPointsOutsideThemOnlyWhenZonesApply()
        {
            var constraints = new SlipPlaneConstraints { CreateZones = true, XEntryMin = 10, XEntryMax = 20 };
            var validator = new SlidingCurveValidator(constraints);

            // The entry limits are inclusive: x = 10 passes, while 9 and 21 fail.
            Assert.True(validator.IsValid(Curve(10, 30)));
            Assert.False(validator.IsValid(Curve(9, 30)));
            Assert.False(validator.IsValid(Curve(21, 30)));
            // A NaN maximum lifts the upper limit, and clearing CreateZones lifts both limits.
            constraints.XEntryMax = double.NaN;
            Assert.True(validator.IsValid(Curve(21, 30)));
            constraints.CreateZones = false;
            Assert.True(validator.IsValid(Curve(9, 30)));
        }

        [Fact]
        public void SlidingCurveWithGeometryValidator_CurveBeyondSurfaceOrWithoutSlices_IsRefused()
        {
            var validator = new SlidingCurveWithGeometryValidator(TestModels.Line<GeometryPointString>(0, 0, 50, 0));

            Assert.True(validator.IsValid(Curve(0, 50)));
            Assert.False(validator.IsValid(Curve(-1, 30)));
            Assert.False(validator.IsValid(Curve(10, 51)));
            // This curve has no slices and is refused even though both points lie on the surface.
            Assert.False(validator.IsValid(new SlidingCircle { LeftPoint = new Point2D(10, 0), RightPoint = new Point2D(20, 0) }));
        }

        /// <summary>
        /// Adds one slice so that only the end points decide validity.
        /// </summary>
        private static SlidingCurve Curve(double xLeft, double xRight)
        {
            var curve = new SlidingCircle { LeftPoint = new Point2D(xLeft, 0), RightPoint = new Point2D(xRight, 0) };
            curve.Slices.Add(new Slice());
            return curve;
        }
    }
}
