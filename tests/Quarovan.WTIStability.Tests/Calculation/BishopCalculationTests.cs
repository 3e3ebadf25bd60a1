/*
 * Checks the Bishop safety factor that StabilityCalculation reports for one given circle on a dry,
 * homogeneous slope against a slice sum computed inside the test itself. The model and
 * HandCalculation read the same constants, so both describe the same soil and circle. The surface
 * runs level at z = 10, slopes 1:2 down to z = 0 at x = 30, and stays level after that. The test
 * passes when the two factors agree within two percent.
 */
using System;
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    public class BishopCalculationTests
    {
        /// <summary>
        /// These are shared by the model and HandCalculation. Changing one changes both sides of
        /// the comparison.
        /// </summary>
        private const double unitWeight = 18;
        private const double cohesion = 10;
        private const double frictionAngle = 30;
        private const double xCentre = 22;
        private const double zCentre = 18;
        private const double radius = 21;

        [Fact]
        public void SafetyFactor_OneCircleOnDryHomogeneousSlope_WithinTwoPercentOfHandCalculation()
        {
            // Equal unit weights above and below the phreatic level make slice weights independent
            // of where the water lies.
            var soil = new Soil { AbovePhreaticLevel = unitWeight, BelowPhreaticLevel = unitWeight, Cohesion = cohesion, FrictionAngle = frictionAngle };
            var model = new StabilityModel { OnlyMinimumSafetyCurve = true };
            model.SoilProfile.Surfaces.Add(TestModels.Layer(soil, false, -20, 10, 10, 10, 30, 0, 60, 0, 60, -10, -20, -10));
            model.SurfaceLine2.Geometry = TestModels.Line<GeometryPointString>(-20, 10, 10, 10, 30, 0, 60, 0);
            // The phreatic line at z = -9 lies below the circle's lowest point, 18 - 21 = -3, so
            // no pore pressure acts on the slip surface.
            model.GeotechnicsData.CurrentWaternet.PhreaticLine = TestModels.Line<PhreaticLine>(-20, -9, 60, -9);
            // With OnlyMinimumSafetyCurve set, the assertion reads the SafetyFactor that the run
            // writes into this circle.
            model.MinimumSafetyCurve = new SlidingCircle { Center = new GeometryPoint(xCentre, zCentre), Radius = radius };

            new StabilityCalculation().RunCalculation(model);

            double expected = HandCalculation();
            Assert.InRange(model.MinimumSafetyCurve.SafetyFactor, 0.98 * expected, 1.02 * expected);
        }

        /// <summary>
        /// Bishop: F = sum((c b + W tan(phi)) / (cos(a) + sin(a) tan(phi) / F)) / sum(W sin(a)), with sin(a) = (xc - x) / R,
        /// on 400 slices from where the circle leaves the crest (z = 10) to where it meets the toe level (z = 0).
        /// </summary>
        private static double HandCalculation()
        {
            // The left end is where the circle crosses crest level z = 10: 22 - sqrt(441 - 64) ≈
            // 2.58. The right end is where it reaches z = 0: 22 + sqrt(441 - 324) ≈ 32.82.
            double xLeft = xCentre - Math.Sqrt(radius * radius - (zCentre - 10) * (zCentre - 10));
            double xRight = xCentre + Math.Sqrt(radius * radius - zCentre * zCentre);
            double tanPhi = Math.Tan(frictionAngle * Math.PI / 180);
            const int count = 400;
            double width = (xRight - xLeft) / count;
            double factor = 1.0;
            // F appears on both sides of Bishop's equation, so it is found by fixed-point
            // iteration. The iteration starts from F = 1 and runs 50 passes with no convergence
            // test.
            for (int iteration = 0; iteration < 50; iteration++)
            {
                double resisting = 0;
                double driving = 0;
                for (int i = 0; i < count; i++)
                {
                    double x = xLeft + (i + 0.5) * width;
                    // This is the surface height at x: 10 on the crest, then falling 1 in 2 from x
                    // = 10 until it reaches 0 at x = 30.
                    double top = x < 10 ? 10 : Math.Max(0, 10 - (x - 10) / 2);
                    double bottom = zCentre - Math.Sqrt(radius * radius - (x - xCentre) * (x - xCentre));
                    double weight = unitWeight * (top - bottom) * width;
                    // The sine is positive left of the centre, where the base rises toward the
                    // crest, so those slices drive the slide.
                    double sinAlpha = (xCentre - x) / radius;
                    double cosAlpha = Math.Sqrt(1 - sinAlpha * sinAlpha);
                    resisting += (cohesion * width + weight * tanPhi) / (cosAlpha + sinAlpha * tanPhi / factor);
                    driving += weight * sinAlpha;
                }
                factor = resisting / driving;
            }
            return factor;
        }
    }
}
