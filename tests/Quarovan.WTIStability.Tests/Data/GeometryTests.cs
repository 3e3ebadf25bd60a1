/*
 * Checks geometry helpers on small shapes built with TestModels: interpolation along a point
 * string, crossings with strings, loops and circles, a 1D profile cut from a 2D profile, the
 * moment of a clipped load, the consolidation matrix and the uplift factor. Each expected value is
 * worked out by hand from the coordinates in the test.
 */
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests.Data
{
    public class GeometryTests
    {
        [Fact]
        public void GetZatX_InsideAndBeyondBothEnds_InterpolatesAndKeepsEndLevels()
        {
            GeometryPointString line = TestModels.Line<GeometryPointString>(0, 0, 10, 5, 20, 5);

            // Halfway along the first segment, from (0,0) to (10,5), z is 2.5; outside the line
            // the end levels hold.
            Assert.Equal(2.5, line.GetZatX(5), 6);
            Assert.Equal(0.0, line.GetZatX(-10), 6);
            Assert.Equal(5.0, line.GetZatX(30), 6);
            // The overload starts its search at the given segment index, and x = 2 still lands on
            // the first segment, with slope 0.5, giving 1.0.
            int index = 2;
            Assert.Equal(1.0, line.GetZatX(2, ref index), 6);
        }

        [Fact]
        public void Intersections_WithStringLoopAndCircle_FindEveryCrossingOnce()
        {
            GeometryPointString line = TestModels.Line<GeometryPointString>(0, 0, 10, 0);

            List<Point2D> withString = line.IntersectionXzPointsWithGeometryString(TestModels.Line<GeometryPointString>(2, -1, 2, 1, 6, 1, 6, -1));
            // The loop's closing segment from (8,-1) to (4,-1) stays below the line, so only its
            // two vertical sides cross it.
            List<Point2D> withLoop = line.IntersectionXzPointsWithGeometryString(TestModels.Line<GeometryLoop>(4, -1, 4, 1, 8, 1, 8, -1));
            // A circle centred at (12,3) with radius 5 meets z = 0 where (x-12)² = 25-9 = 16, at x
            // = 8 and 16; 16 lies past the line's end at 10, so the surface is taken as extended.
            List<Point2D> withCircle = LineHelper.ExtendedSurfaceIntersectionPointsWithCircle(12, 3, 5, line.CalcPoints);

            Assert.Equal(new[] { 2.0, 6.0 }, withString.ConvertAll(p => p.X));
            Assert.Equal(new[] { 4.0, 8.0 }, withLoop.ConvertAll(p => p.X));
            // Sorted so the check does not depend on the order the crossings come back in.
            withCircle.Sort();
            Assert.Equal(new[] { 8.0, 16.0 }, withCircle.ConvertAll(p => p.X));
        }

        [Fact]
        public void GetSoilProfile1D_ClayOverAquifer_GivesLayersTopDownAndGetSoilLayerFindsPolygon()
        {
            SoilProfile2D profile = TestModels.BlanketProfile(new Soil(), new Soil());

            SoilProfile1D atX = profile.GetSoilProfile1D(5);

            Assert.Equal(2, atX.LayerCount);
            Assert.Equal(new[] { 0.0, -3.0 }, new[] { atX.Layers[0].TopLevel, atX.Layers[0].BottomLevel });
            Assert.Equal(new[] { -3.0, -20.0 }, new[] { atX.Layers[1].TopLevel, atX.Layers[1].BottomLevel });
            Assert.Equal(-3.0, atX.GetTopLevelOfHighestAquifer());
            // The point (5,-10) lies in the sand polygon; (5,1) lies above the profile, so no
            // layer is found.
            Assert.Same(profile.Surfaces[1], profile.GetSoilLayer(new Point2D(5, -10)));
            Assert.Null(profile.GetSoilLayer(new Point2D(5, 1)));
        }

        [Fact]
        public void GetMomentRoundX_LoadLeftOfCentreClipped_IsPositiveOverTheClippedPart()
        {
            var load = new UniformLoad { XStart = 0, XEnd = 10, Magnitude = 2 };

            // The expected values fit a centre at the first argument and a clip between the other
            // two: the load from 4 to 10 is 6 long, its middle at 7 lies 3 left of the centre,
            // giving 2·6·3.
            Assert.Equal(2 * 6 * (10 - 7), load.GetMomentRoundX(10, 4, 20), 6);
            Assert.Equal(-2 * 10 * 5, load.GetMomentRoundX(0, -5, 15), 6);
            // Clipping from 11 leaves nothing of a load that ends at 10.
            Assert.Equal(0.0, load.GetMomentRoundX(0, 11, 15), 6);
        }

        [Fact]
        public void ConsolidationValues_TwoLoadsOnAListOfLayers_OneValuePerPairInOrderAndKept()
        {
            var matrix = new DegreeofConsolidationMatrix();
            var first = new UniformLoad();
            var second = new UniformLoad();
            var layers = new List<SoilLayer2D> { new SoilLayer2D(), new SoilLayer2D() };
            matrix.Consolidators.Add(first);
            matrix.Consolidators.Add(second);
            matrix.Consolidated.Add(layers);

            // Changing a value through the list must last, so the list hands out the same objects
            // the matrix keeps.
            matrix.ConsolidationValues[1].Value = 40;

            List<ConsolidationValue> values = matrix.ConsolidationValues;
            // Two loads times two layers give four values, ordered load by load: index 1 is the
            // first load with the second layer, and index 2 is the second load with the first
            // layer.
            Assert.Equal(4, values.Count);
            Assert.Same(first, values[1].Consolidator);
            Assert.Same(layers[1], values[1].Consolidated);
            Assert.Same(second, values[2].Consolidator);
            Assert.Equal(40, matrix.GetConsolidationValue(first, layers[1]).Value);
            // A pair that was never set keeps the default of 100.
            Assert.Equal(100, matrix.GetConsolidationValue(second, layers[0]).Value);
        }

        [Fact]
        public void Uplift_ClayBlanketOverSandUnderRaisedHead_IsStressOverWaterPressure()
        {
            var clay = new Soil { AbovePhreaticLevel = 14, BelowPhreaticLevel = 16 };
            var waternet = new Waternet { PhreaticLine = TestModels.Line<PhreaticLine>(0, -1, 10, -1) };
            var waternetLine = TestModels.Line<WaternetLine>(0, -3, 10, -3);
            waternetLine.HeadLine = TestModels.Line<HeadLine>(0, 1, 10, 1);
            waternet.WaternetLineList.Add(waternetLine);
            var calculator = new UpliftCalculator { SoilProfile2D = TestModels.BlanketProfile(clay, new Soil()), Waternet = waternet };

            double upliftFactor = calculator.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(5);

            // Above the aquifer top at -3: 1 m of clay above the phreatic line at -1 weighs 14,
            // and 2 m below it weigh 16 each; the head of 1 gives 4 m of water at 9.81.
            Assert.Equal((1 * 14 + 2 * 16) / (4 * 9.81), upliftFactor, 6);
        }
    }
}
