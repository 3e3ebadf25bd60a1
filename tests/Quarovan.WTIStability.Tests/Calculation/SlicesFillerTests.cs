/*
 * Tests the values that FillSlice writes into one slice of a clay blanket, for several shear
 * strength models and water conditions. Clay gives every case one soil: unit weights 14 and 16, c
 * = 10, phi = 20, an Su ratio of 0.25 and a strength exponent of 0.8. Each expected value is built
 * from the stresses given in the class comment. The SuCalculated cases follow Su = 0.25 × σ' ×
 * OCR^0.8.
 */
using System;
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    /// <summary>
    /// A slice from x = 4 to 6 with its bottom at -2 in a clay blanket (0 to -3) with the phreatic line at -1:
    /// total stress 1 x 14 + 1 x 16 = 30 kPa, pore pressure 9.81 kPa.
    /// </summary>
    public class SlicesFillerTests
    {
        /// <summary>
        /// This is the effective vertical stress at the slice bottom: 30 - 9.81 = 20.19 kPa.
        /// </summary>
        private const double effectiveStress = 30 - 9.81;

        [Fact]
        public void FillSlice_BottomBelowPhreaticLine_GivesWeightAndEffectiveStress()
        {
            Slice slice = TestModels.FillSlice(TestModels.Blanket(Clay(ShearStrengthModel.PhiC)));

            // The weight is 30 kPa of total stress over a slice width of 2, giving 60.
            Assert.Equal(30 * 2, slice.Weight, 6);
            Assert.Equal(effectiveStress, slice.EffectiveStress, 6);
            // Under PhiC, cohesion and friction angle come straight from the soil.
            Assert.Equal(new[] { 10.0, 20.0 }, new[] { slice.Cohesion, slice.Phi });
        }

        [Fact]
        public void FillSlice_UnderFreeWater_GivesWaterForceOnTopAndSoilOnlyWeight()
        {
            StabilityModel model = TestModels.Blanket(Clay(ShearStrengthModel.PhiC));
            // Moving the phreatic line to z = 1 puts 1 m of free water over the ground surface at
            // z = 0.
            model.GeotechnicsData.CurrentWaternet.PhreaticLine = TestModels.Line<PhreaticLine>(0, 1, 10, 1);

            Slice slice = TestModels.FillSlice(model);

            // The 9.81 kPa water load over a width of 2 is reported as a negative vertical force.
            // The flat surface gives no horizontal part.
            Assert.Equal(-9.81 * 2, slice.VPoreOnSurface, 6);
            Assert.Equal(0.0, slice.HPoreOnSurface, 6);
            // Clay is now saturated to the surface: 2 m × 16 × width 2 = 64. The water load is
            // kept out of the weight.
            Assert.Equal(2 * 16 * 2, slice.Weight, 6);
            // Total stress is 9.81 + 32. The pore pressure at z = -2 has a head of 3 m below the
            // water level at z = 1, so it is subtracted as 3 × 9.81.
            Assert.Equal(9.81 + 2 * 16 - 3 * 9.81, slice.EffectiveStress, 6);
        }

        [Fact]
        public void FillSlice_Cpot_InterpolatesMeasuredSuOverTheLayerAndContinuesItsTrendBelowTheProfile()
        {
            Soil clay = Clay(ShearStrengthModel.Cpot);
            // Su varies linearly from 10 at the layer top to 40 at its bottom. In the 3 m blanket
            // at z = -2 this gives 10 + 30 × 2/3 = 30, with phi 0.
            clay.CuTop = 10;
            clay.CuBottom = 40;

            Slice slice = TestModels.FillSlice(TestModels.Blanket(clay));
            StabilityModel thinLayer = TestModels.Blanket(clay);
            thinLayer.SoilProfile = new SoilProfile2D();
            // Here the layer ends at z = -1.5, so the slice bottom lies 0.5 m below the profile.
            // The gradient of 30 / 1.5 = 20 per m continues there: 40 + 20 × 0.5 = 50.
            thinLayer.SoilProfile.Surfaces.Add(TestModels.Layer(clay, false, 0, 0, 10, 0, 10, -1.5, 0, -1.5));
            Slice belowProfile = TestModels.FillSlice(thinLayer);

            Assert.Equal(new[] { 30.0, 0.0 }, new[] { Math.Round(slice.Cohesion, 6), slice.Phi });
            Assert.Equal(40 + 20 * 0.5, belowProfile.Cohesion, 6);
        }

        [Fact]
        public void FillSlice_SuCalculatedWithPopOrOcr_GivesSuFromSmAndOverconsolidation()
        {
            Soil clayWithPop = Clay(ShearStrengthModel.SuCalculated);
            clayWithPop.UsePop = true;
            clayWithPop.PoP = 20;
            Soil clayWithOcr = Clay(ShearStrengthModel.SuCalculated);
            clayWithOcr.Ocr = 1.5;

            // With POP 20, OCR = (20.19 + 20) / 20.19. With the Ocr value set, OCR is 1.5
            // directly. Phi is 0 in both cases.
            Slice withPop = TestModels.FillSlice(TestModels.Blanket(clayWithPop));
            Slice withOcr = TestModels.FillSlice(TestModels.Blanket(clayWithOcr));

            Assert.Equal(0.0, withPop.Phi);
            Assert.Equal(0.25 * effectiveStress * Math.Pow((effectiveStress + 20) / effectiveStress, 0.8), withPop.Cohesion, 6);
            Assert.Equal(0.25 * effectiveStress * Math.Pow(1.5, 0.8), withOcr.Cohesion, 6);
        }

        [Fact]
        public void FillSlice_SuCalculatedWithDailyWaternet_TakesSuFromTheDailyEffectiveStress()
        {
            StabilityModel model = TestModels.Blanket(Clay(ShearStrengthModel.SuCalculated));
            model.LocationDaily = new WaternetCreator.Location();
            // The daily phreatic line at z = -1.5 gives 1.5 × 14 + 0.5 × 16 - 0.5 × 9.81 = 24.095
            // kPa at the slice bottom.
            model.GeotechnicsData.CurrentWaternetDaily = new Waternet { Name = "WaternetDaily", PhreaticLine = TestModels.Line<PhreaticLine>(0, -1.5, 10, -1.5) };
            const double dailyEffectiveStress = 1.5 * 14 + 0.5 * 16 - 0.5 * 9.81;

            Slice slice = TestModels.FillSlice(model);

            // EffectiveStress still follows the current waternet, while Su takes the daily stress.
            // The expected Su has no overconsolidation term.
            Assert.Equal(effectiveStress, slice.EffectiveStress, 6);
            Assert.Equal(0.25 * dailyEffectiveStress, slice.Cohesion, 6);
        }

        [Fact]
        public void FillSlice_PreconsolidationStressElsewhereInTheLayer_GivesPopOfStressLessEffectiveStress()
        {
            StabilityModel model = TestModels.Blanket(Clay(ShearStrengthModel.SuCalculated));
            // The stress point lies at the slice bottom's depth but at x = 8.5, outside the slice.
            // It still sets POP = 50 - 20.19 = 29.81, which makes OCR = 50 / 20.19.
            model.SoilProfile.PreconsolidationStresses.Add(new PreConsolidationStress { X = 8.5, Z = -2, StressValue = 50 });
            const double pop = 50 - effectiveStress;

            Slice slice = TestModels.FillSlice(model);

            Assert.Equal(0.25 * effectiveStress * Math.Pow((effectiveStress + pop) / effectiveStress, 0.8), slice.Cohesion, 6);
        }

        [Fact]
        public void FillSlice_UpliftBetweenTwoGivenFactors_InterpolatesFactorOnCohesionAndTanPhi()
        {
            StabilityModel model = TestModels.Blanket(Clay(ShearStrengthModel.PhiC));
            // This line at z = -3 with a head at z = 0 puts 3 × 9.81 = 29.43 kPa of water pressure
            // under the blanket.
            var waternetLine = TestModels.Line<WaternetLine>(0, -3, 10, -3);
            waternetLine.HeadLine = TestModels.Line<HeadLine>(0, 0, 10, 0);
            model.GeotechnicsData.CurrentWaternet.WaternetLineList.Add(waternetLine);
            // The factors are listed in descending order of uplift factor. The interpolation below
            // expects them to be applied whatever their order.
            model.MultiplicationFactorsCPhiForUpliftList.Add(new MultiplicationFactorOnCPhiForUplift { UpliftFactor = 2.0, MultiplicationFactor = 1.0 });
            model.MultiplicationFactorsCPhiForUpliftList.Add(new MultiplicationFactorOnCPhiForUplift { UpliftFactor = 1.0, MultiplicationFactor = 0.5 });
            // The blanket weight is 1 × 14 + 2 × 16 = 46 kPa, so the uplift factor is 46 / 29.43 ≈
            // 1.563. Interpolating between 0.5 at 1 and 1.0 at 2 gives ≈ 0.781.
            double upliftFactor = (1 * 14 + 2 * 16) / (3 * 9.81);
            double factor = 0.5 + (upliftFactor - 1.0) * (1.0 - 0.5) / (2.0 - 1.0);

            Slice slice = TestModels.FillSlice(model);

            Assert.Equal(10 * factor, slice.Cohesion, 6);
            // The factor scales tan(phi), not phi itself, so the comparison is made on tangents.
            Assert.Equal(factor * Math.Tan(20 * Math.PI / 180), Math.Tan(slice.Phi * Math.PI / 180), 6);
        }

        private static Soil Clay(ShearStrengthModel model)
        {
            return new Soil
                       {
                           AbovePhreaticLevel = 14, BelowPhreaticLevel = 16, Cohesion = 10, FrictionAngle = 20,
                           ShearStrengthModel = model, RatioCuPc = 0.25, StrengthIncreaseExponent = 0.8
                       };
        }
    }
}
