/*
 * Makes the test class the objective of GeneticAlgorithm, which it reaches through
 * GeneticCalculation. ComputeExtremeResult returns the squared distance from a genome to target
 * and records every genome and the best one seen; the tests read these after Calculation.
 * CreateAlgorithm bounds each gene by start and range, and the out-of-bounds test shows each gene
 * must stay between start[i] and start[i] + range[i].
 */
using System.Collections.Generic;
using Quarovan.WTIStability.Levenberg;
using Xunit;

namespace Quarovan.WTIStability.Tests.Levenberg
{
    public class GeneticAlgorithmTests : IExtremeCalculation
    {
        /// <summary>
        /// Gene 0 runs from 0 to 10, gene 1 from -5 to 5 and gene 2 from 2 to 4.
        /// </summary>
        private static readonly double[] start = { 0.0, -5.0, 2.0 };
        private static readonly double[] range = { 10.0, 10.0, 2.0 };
        private readonly List<double[]> genomes = new List<double[]>();
        /// <summary>
        /// Lies inside all the bounds, so the search can reach it exactly.
        /// </summary>
        private double[] target = { 3.0, -1.0, 3.5 };
        private double[] best;
        private double bestValue = double.MaxValue;

        public double ComputeExtremeResult(double[] aGenome)
        {
            genomes.Add(aGenome);
            double result = 0;
            for (int i = 0; i < target.Length; i++)
            {
                result += (aGenome[i] - target[i]) * (aGenome[i] - target[i]);
            }
            if (result < bestValue)
            {
                bestValue = result;
                // Keeps the array itself, not a copy.
                best = aGenome;
            }
            return result;
        }

        [Fact]
        public void Calculation_MinimumInsideBounds_ReachesMinimum()
        {
            CreateAlgorithm().Calculation();

            for (int i = 0; i < target.Length; i++)
            {
                Assert.InRange(best[i], target[i] - 0.1, target[i] + 0.1);
            }
        }

        [Fact]
        public void Calculation_MinimumOutsideBounds_GenesStayWithinBounds()
        {
            // Every target lies outside its bounds, so the search is pushed against the limits.
            target = new[] { -100.0, 100.0, -100.0 };

            CreateAlgorithm().Calculation();

            foreach (double[] genome in genomes)
            {
                for (int i = 0; i < start.Length; i++)
                {
                    Assert.InRange(genome[i], start[i], start[i] + range[i]);
                }
            }
        }

        [Fact]
        public void Calculation_SameSeedTwice_GivesSameBest()
        {
            GeneticAlgorithm algorithm = CreateAlgorithm();
            algorithm.Calculation();
            double[] firstBest = best;
            double firstValue = bestValue;
            // Only the best value is reset, so the second run on the same algorithm must find the
            // same best by itself.
            bestValue = double.MaxValue;

            algorithm.Calculation();

            Assert.Equal(firstValue, bestValue);
            Assert.Equal(firstBest, best);
        }

        private GeneticAlgorithm CreateAlgorithm()
        {
            GeneticAlgorithm algorithm = new GeneticAlgorithm();
            algorithm.GeneticAlgorithmOptions = new GeneticAlgorithmOptions();
            algorithm.GenomeCount = start.Length;
            for (int i = 0; i < start.Length; i++)
            {
                algorithm.SetBounds(i, new TBounds(start[i], range[i]));
            }
            algorithm.GeneticCalculation = this;
            return algorithm;
        }
    }
}
