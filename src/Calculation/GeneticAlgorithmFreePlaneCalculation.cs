using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Searches the critical free slip plane between the model's upper and lower boundary planes (SlipPlanes[0] and
    /// SlipPlanes[1], with equally many points): gene k in [0, 1] puts point k of a candidate between point k of the
    /// upper and of the lower plane, after which its first and last points are put on the surface line.
    /// </summary>
    public class GeneticAlgorithmFreePlaneCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private readonly List<SearchAlgorithm> calculationSequence = new List<SearchAlgorithm>();
        private readonly GeneticAlgorithm geneticAlgorithm = new GeneticAlgorithm();
        private readonly LevenbergMarquardtExtreme levenbergMarquardtExtreme = new LevenbergMarquardtExtreme();
        private readonly List<SlipPlane> slipPlanes;
        private readonly GeometryPointString surface;
        private bool isLmCalculation;
        private SlidingCurve minimumSlidingCurve;
        private double[] minimumGenome;

        /// <summary>
        /// Creates the search over the boundary planes of a model.
        /// </summary>
        /// <param name="stabilityModel">The model with the boundary planes and the surface line.</param>
        public GeneticAlgorithmFreePlaneCalculation(StabilityModel stabilityModel)
        {
            // The model's list is kept by reference, not copied.
            slipPlanes = stabilityModel.SlipPlanes;
            surface = stabilityModel.SurfaceLine2.Geometry;
        }

        /// <summary>
        /// Gets the algorithms to run, in order: LevenbergMarquardt after GeneticAlgorithm starts from its best plane.
        /// </summary>
        public List<SearchAlgorithm> CalculationSequence
        {
            get { return calculationSequence; }
        }

        /// <summary>
        /// Gets or sets whether Levenberg-Marquardt starts from the middle of the search area.
        /// </summary>
        public bool IsLmCalculation
        {
            get { return isLmCalculation; }
            set { isLmCalculation = value; }
        }

        /// <summary>
        /// Takes the options of both algorithms from the model.
        /// </summary>
        /// <param name="stabilityModel">The model.</param>
        public override void Initialize(StabilityModel stabilityModel)
        {
            base.Initialize(stabilityModel);
            geneticAlgorithm.GeneticAlgorithmOptions = stabilityModel.GeneticAlgorithmOptions;
            levenbergMarquardtExtreme.LevenbergMarquardtOptions = stabilityModel.LevenbergMarquardtOptions;
        }

        /// <summary>
        /// Runs the search; a single plane with points is calculated as it is.
        /// </summary>
        /// <returns>The valid plane with the lowest safety factor, or null.</returns>
        public override SlidingCurve Calculate()
        {
            minimumSlidingCurve = null;
            minimumGenome = null;
            // Only planes with at least two points count. A single one is evaluated as it is, and
            // fewer than two skip the search.
            List<SlipPlane> planes = slipPlanes.FindAll(plane => plane.CalcPoints.Count > 1);
            if (planes.Count == 1)
            {
                Evaluate(new List<Point2D>(planes[0].CalcPoints));
            }
            if (planes.Count < 2)
            {
                return minimumSlidingCurve;
            }

            // The gene count comes from SlipPlanes[0], so SlipPlanes[1] needs at least as many
            // points.
            int geneCount = slipPlanes[0].CalcPoints.Count;
            foreach (SearchAlgorithm algorithm in calculationSequence)
            {
                if (algorithm == SearchAlgorithm.GeneticAlgorithm)
                {
                    geneticAlgorithm.GenomeCount = geneCount;
                    for (int i = 0; i < geneCount; i++)
                    {
                        geneticAlgorithm.SetBounds(i, new TBounds(0.0, 1.0));
                    }
                    geneticAlgorithm.GeneticCalculation = this;
                    geneticAlgorithm.Calculation();
                }
                if (algorithm == SearchAlgorithm.LevenbergMarquardt)
                {
                    levenbergMarquardtExtreme.ParameterCount = geneCount;
                    levenbergMarquardtExtreme.VariableCount = geneCount;
                    for (int i = 0; i < geneCount; i++)
                    {
                        // Starts midway (0.5) when IsLmCalculation is set or no earlier algorithm
                        // found a valid plane; otherwise it starts from the best genome.
                        levenbergMarquardtExtreme.Parameters[i] = isLmCalculation || minimumGenome == null ? 0.5 : minimumGenome[i];
                    }
                    levenbergMarquardtExtreme.LevenbergMarquardtCalculation = this;
                    levenbergMarquardtExtreme.Calculation();
                }
            }
            return minimumSlidingCurve;
        }

        /// <summary>
        /// Gets the safety factor of the plane of a genome and keeps the lowest valid one.
        /// </summary>
        /// <param name="aGenome">For each point, its place between the upper (0) and the lower (1) plane.</param>
        /// <returns>The safety factor.</returns>
        public double ComputeExtremeResult(double[] aGenome)
        {
            var points = new List<Point2D>();
            double[] genome = new double[aGenome.Length];
            for (int i = 0; i < aGenome.Length; i++)
            {
                // Clamping keeps each point between the two planes. The clamped copy, not aGenome,
                // is what becomes minimumGenome.
                genome[i] = Math.Max(0.0, Math.Min(1.0, aGenome[i]));
                Point2D upper = slipPlanes[0].CalcPoints[i];
                Point2D lower = slipPlanes[1].CalcPoints[i];
                // For example, gene 0.25 between upper z 5 and lower z 1 gives z 4.
                points.Add(new Point2D(upper.X + genome[i] * (lower.X - upper.X), upper.Z + genome[i] * (lower.Z - upper.Z)));
            }
            // Only the end points are moved, vertically onto the surface line at their x.
            points[0].Z = surface.GetZatX(points[0].X);
            points[points.Count - 1].Z = surface.GetZatX(points[points.Count - 1].X);

            // A reference comparison tells whether Evaluate stored this plane as the new minimum.
            SlidingCurve previousMinimum = minimumSlidingCurve;
            double safetyFactor = Evaluate(points);
            if (minimumSlidingCurve != previousMinimum)
            {
                minimumGenome = genome;
            }
            return safetyFactor;
        }

        private double Evaluate(List<Point2D> points)
        {
            var slidingPlane = new SlidingPlane { SpencerSlipPlane = points };
            double safetyFactor = GetSafetyFactor(slidingPlane);
            // The 9999.999 failure value never becomes the minimum, but it is still returned to
            // the search algorithm.
            if (safetyFactor < 9999.999 && (minimumSlidingCurve == null || safetyFactor < minimumSlidingCurve.SafetyFactor))
            {
                minimumSlidingCurve = slidingPlane;
            }
            return safetyFactor;
        }
    }
}
