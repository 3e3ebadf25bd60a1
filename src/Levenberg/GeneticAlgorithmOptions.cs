namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// Settings of the genetic algorithm.
    /// </summary>
    public class GeneticAlgorithmOptions
    {
        private int populationCount = 80;
        private int generationCount = 40;
        private int eliteCount = 2;
        private double mutationRate = 0.2;
        private int seed = 1;

        /// <summary>
        /// Gets or sets the number of genomes in the population.
        /// </summary>
        public int PopulationCount
        {
            get
            {
                return populationCount;
            }
            set
            {
                populationCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of generations that follow the initial population.
        /// </summary>
        public int GenerationCount
        {
            get
            {
                return generationCount;
            }
            set
            {
                generationCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of best genomes copied unchanged into the next generation.
        /// </summary>
        public int EliteCount
        {
            get
            {
                return eliteCount;
            }
            set
            {
                eliteCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the probability that a gene of a child is mutated.
        /// </summary>
        public double MutationRate
        {
            get
            {
                return mutationRate;
            }
            set
            {
                mutationRate = value;
            }
        }

        /// <summary>
        /// Gets or sets the seed of the random generator, so that a run repeats exactly.
        /// </summary>
        public int Seed
        {
            get
            {
                return seed;
            }
            set
            {
                seed = value;
            }
        }
    }
}
