using System;

namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// Minimises the result of an <see cref="IExtremeCalculation"/> with a real coded genetic algorithm:
    /// tournament selection, blend crossover, mutation and elitism, with every gene kept within its bounds.
    /// </summary>
    public class GeneticAlgorithm
    {
        private const double blendMargin = 0.25;
        private const double mutationSpread = 0.1;

        private GeneticAlgorithmOptions geneticAlgorithmOptions = new GeneticAlgorithmOptions();
        private int genomeCount;
        private TBounds[] bounds = new TBounds[0];
        private IExtremeCalculation geneticCalculation;
        private Random random;

        /// <summary>
        /// Gets or sets the settings of the algorithm.
        /// </summary>
        public GeneticAlgorithmOptions GeneticAlgorithmOptions
        {
            get
            {
                return geneticAlgorithmOptions;
            }
            set
            {
                geneticAlgorithmOptions = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of genes per genome; setting it clears the bounds.
        /// </summary>
        public int GenomeCount
        {
            get
            {
                return genomeCount;
            }
            set
            {
                genomeCount = value;
                bounds = new TBounds[value];
            }
        }

        /// <summary>
        /// Gets or sets the calculation of which the result is minimised.
        /// </summary>
        public IExtremeCalculation GeneticCalculation
        {
            get
            {
                return geneticCalculation;
            }
            set
            {
                geneticCalculation = value;
            }
        }

        /// <summary>
        /// Sets the interval in which a gene lies.
        /// </summary>
        /// <param name="gene">The index of the gene.</param>
        /// <param name="bounds">The interval of the gene.</param>
        public void SetBounds(int gene, TBounds bounds)
        {
            this.bounds[gene] = bounds;
        }

        /// <summary>
        /// Minimises the result of the calculation over genomes within the bounds.
        /// </summary>
        public void Calculation()
        {
            random = new Random(geneticAlgorithmOptions.Seed);
            int populationCount = geneticAlgorithmOptions.PopulationCount;
            int generationCount = geneticAlgorithmOptions.GenerationCount;
            int eliteCount = Math.Min(geneticAlgorithmOptions.EliteCount, populationCount);

            double[][] population = new double[populationCount][];
            double[] fitness = new double[populationCount];
            for (int p = 0; p < populationCount; p++)
            {
                population[p] = CreateRandomGenome();
                fitness[p] = Evaluate(population[p]);
            }

            for (int generation = 0; generation < generationCount; generation++)
            {
                SortByFitness(population, fitness);
                double spread = mutationSpread * (1.0 - (double) generation / generationCount);

                double[][] nextPopulation = new double[populationCount][];
                double[] nextFitness = new double[populationCount];
                for (int p = 0; p < eliteCount; p++)
                {
                    nextPopulation[p] = population[p];
                    nextFitness[p] = fitness[p];
                }
                for (int p = eliteCount; p < populationCount; p++)
                {
                    double[] first = population[SelectParent(fitness)];
                    double[] second = population[SelectParent(fitness)];
                    double[] child = Crossover(first, second);
                    Mutate(child, spread);
                    nextPopulation[p] = child;
                    nextFitness[p] = Evaluate(child);
                }
                population = nextPopulation;
                fitness = nextFitness;
            }
        }

        private double[] CreateRandomGenome()
        {
            double[] genome = new double[genomeCount];
            for (int i = 0; i < genomeCount; i++)
            {
                genome[i] = bounds[i].Start + bounds[i].Range * random.NextDouble();
            }
            return genome;
        }

        /// <summary>
        /// Sorts the population from the lowest to the highest result (stable insertion sort).
        /// </summary>
        private static void SortByFitness(double[][] population, double[] fitness)
        {
            for (int i = 1; i < fitness.Length; i++)
            {
                double[] genome = population[i];
                double value = fitness[i];
                int j = i;
                while (j > 0 && fitness[j - 1] > value)
                {
                    population[j] = population[j - 1];
                    fitness[j] = fitness[j - 1];
                    j--;
                }
                population[j] = genome;
                fitness[j] = value;
            }
        }

        /// <summary>
        /// Selects a parent by a tournament of two.
        /// </summary>
        private int SelectParent(double[] fitness)
        {
            int first = random.Next(fitness.Length);
            int second = random.Next(fitness.Length);
            return fitness[second] < fitness[first] ? second : first;
        }

        /// <summary>
        /// Blends two parents gene by gene, a little beyond the segment between them.
        /// </summary>
        private double[] Crossover(double[] first, double[] second)
        {
            double[] child = new double[genomeCount];
            for (int i = 0; i < genomeCount; i++)
            {
                double factor = -blendMargin + (1 + 2 * blendMargin) * random.NextDouble();
                child[i] = Clamp(first[i] + factor * (second[i] - first[i]), i);
            }
            return child;
        }

        /// <summary>
        /// Shifts each gene, with the probability of the mutation rate, by at most spread times its range.
        /// </summary>
        private void Mutate(double[] child, double spread)
        {
            for (int i = 0; i < genomeCount; i++)
            {
                if (random.NextDouble() < geneticAlgorithmOptions.MutationRate)
                {
                    double shift = bounds[i].Range * spread * (2 * random.NextDouble() - 1);
                    child[i] = Clamp(child[i] + shift, i);
                }
            }
        }

        private double Clamp(double value, int gene)
        {
            return Math.Min(Math.Max(value, bounds[gene].Start), bounds[gene].Start + bounds[gene].Range);
        }

        private double Evaluate(double[] genome)
        {
            return geneticCalculation.ComputeExtremeResult((double[]) genome.Clone());
        }
    }
}
