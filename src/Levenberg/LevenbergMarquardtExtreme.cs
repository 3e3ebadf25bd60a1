using System;

namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// Minimises the result of an <see cref="IExtremeCalculation"/> with the Levenberg-Marquardt method
    /// on numerical (central difference) derivatives.
    /// </summary>
    public class LevenbergMarquardtExtreme
    {
        private const double initialLambda = 0.001;
        private const double minimumLambda = 1e-12;
        private const double lambdaLimit = 1e10;
        private const double lambdaFactor = 10.0;
        private const double smallestStepFraction = 0.01;

        private LevenbergMarquardtOptions levenbergMarquardtOptions = new LevenbergMarquardtOptions();
        private int parameterCount;
        private int variableCount;
        private double[] parameters = new double[0];
        private IExtremeCalculation levenbergMarquardtCalculation;

        private double[] bestPoint;
        private double bestValue;

        /// <summary>
        /// Gets or sets the settings of the search.
        /// </summary>
        public LevenbergMarquardtOptions LevenbergMarquardtOptions
        {
            get
            {
                return levenbergMarquardtOptions;
            }
            set
            {
                levenbergMarquardtOptions = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of parameters; setting it sizes <see cref="Parameters"/>.
        /// </summary>
        public int ParameterCount
        {
            get
            {
                return parameterCount;
            }
            set
            {
                parameterCount = value;
                parameters = new double[value];
            }
        }

        /// <summary>
        /// Gets or sets the number of parameters that vary: the first VariableCount parameters
        /// are optimised, the others stay fixed.
        /// </summary>
        public int VariableCount
        {
            get
            {
                return variableCount;
            }
            set
            {
                variableCount = value;
            }
        }

        /// <summary>
        /// Gets the parameters: the start values before <see cref="Calculation"/>,
        /// the best point found after it.
        /// </summary>
        public double[] Parameters
        {
            get
            {
                return parameters;
            }
        }

        /// <summary>
        /// Gets or sets the calculation of which the result is minimised.
        /// </summary>
        public IExtremeCalculation LevenbergMarquardtCalculation
        {
            get
            {
                return levenbergMarquardtCalculation;
            }
            set
            {
                levenbergMarquardtCalculation = value;
            }
        }

        /// <summary>
        /// Minimises the result of the calculation over the variable parameters, starting at
        /// <see cref="Parameters"/>, and stores the best point found in <see cref="Parameters"/>.
        /// </summary>
        public void Calculation()
        {
            int count = Math.Min(variableCount, parameterCount);
            double[] point = (double[]) parameters.Clone();
            double[] trial = new double[parameterCount];
            double[] gradient = new double[count];
            double[,] hessian = new double[count, count];
            double lambda = initialLambda;
            double derivativeStep = levenbergMarquardtOptions.DerivativeStep;
            double tolerance = levenbergMarquardtOptions.ConvergenceTolerance;

            bestPoint = (double[]) parameters.Clone();
            bestValue = double.MaxValue;
            double value = Evaluate(point);

            for (int iteration = 0; iteration < levenbergMarquardtOptions.IterationLimit; iteration++)
            {
                ComputeDerivatives(point, value, count, gradient, hessian, derivativeStep);

                bool accepted = false;
                double newValue = value;
                while (!accepted && lambda <= lambdaLimit && !IsZero(gradient))
                {
                    double[] step = SolveDamped(hessian, gradient, lambda, count);
                    if (step == null)
                    {
                        lambda *= lambdaFactor;
                        continue;
                    }

                    Array.Copy(point, trial, parameterCount);
                    for (int i = 0; i < count; i++)
                    {
                        trial[i] += step[i];
                    }
                    newValue = Evaluate(trial);
                    if (newValue < value - tolerance)
                    {
                        accepted = true;
                        lambda = Math.Max(lambda / lambdaFactor, minimumLambda);
                    }
                    else
                    {
                        lambda *= lambdaFactor;
                    }
                }

                // When no damped step lowers the value by more than the tolerance, go on from the lowest point that
                // the derivatives evaluated or, when none is lower either, refine the derivative step down to its
                // smallest: only then is the point a minimum.
                if (!accepted)
                {
                    lambda = initialLambda;
                    if (bestValue < value - tolerance)
                    {
                        Array.Copy(bestPoint, trial, parameterCount);
                        newValue = bestValue;
                    }
                    else if (derivativeStep > levenbergMarquardtOptions.DerivativeStep * smallestStepFraction)
                    {
                        derivativeStep /= 2;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                Array.Copy(trial, point, parameterCount);
                value = newValue;
            }

            Array.Copy(bestPoint, parameters, parameterCount);
        }

        /// <summary>
        /// Computes the gradient and the Hessian at the point by central differences with step h.
        /// </summary>
        private void ComputeDerivatives(double[] point, double value, int count, double[] gradient, double[,] hessian, double h)
        {
            double[] plus = new double[count];
            double[] minus = new double[count];
            double[] shifted = new double[parameterCount];

            for (int i = 0; i < count; i++)
            {
                Array.Copy(point, shifted, parameterCount);
                shifted[i] = point[i] + h;
                plus[i] = Evaluate(shifted);
                shifted[i] = point[i] - h;
                minus[i] = Evaluate(shifted);
                gradient[i] = (plus[i] - minus[i]) / (2 * h);
                hessian[i, i] = (plus[i] - 2 * value + minus[i]) / (h * h);
            }

            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Array.Copy(point, shifted, parameterCount);
                    shifted[i] = point[i] + h;
                    shifted[j] = point[j] + h;
                    double plusPlus = Evaluate(shifted);
                    shifted[i] = point[i] - h;
                    shifted[j] = point[j] - h;
                    double minusMinus = Evaluate(shifted);
                    double mixed = (plusPlus - plus[i] - plus[j] + 2 * value - minus[i] - minus[j] + minusMinus) /
                                   (2 * h * h);
                    hessian[i, j] = mixed;
                    hessian[j, i] = mixed;
                }
            }
        }

        /// <summary>
        /// Solves (H + lambda * I) step = -gradient by a Cholesky decomposition.
        /// Returns null when the damped matrix is not positive definite.
        /// </summary>
        private static double[] SolveDamped(double[,] hessian, double[] gradient, double lambda, int count)
        {
            double[,] lower = new double[count, count];
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j <= i; j++)
                {
                    double sum = hessian[i, j];
                    if (i == j)
                    {
                        sum += lambda;
                    }
                    for (int k = 0; k < j; k++)
                    {
                        sum -= lower[i, k] * lower[j, k];
                    }
                    if (i == j)
                    {
                        if (!(sum > 0))
                        {
                            return null;
                        }
                        lower[i, i] = Math.Sqrt(sum);
                    }
                    else
                    {
                        lower[i, j] = sum / lower[j, j];
                    }
                }
            }

            double[] y = new double[count];
            for (int i = 0; i < count; i++)
            {
                double sum = -gradient[i];
                for (int k = 0; k < i; k++)
                {
                    sum -= lower[i, k] * y[k];
                }
                y[i] = sum / lower[i, i];
            }

            double[] step = new double[count];
            for (int i = count - 1; i >= 0; i--)
            {
                double sum = y[i];
                for (int k = i + 1; k < count; k++)
                {
                    sum -= lower[k, i] * step[k];
                }
                step[i] = sum / lower[i, i];
            }
            return step;
        }

        private static bool IsZero(double[] vector)
        {
            for (int i = 0; i < vector.Length; i++)
            {
                if (vector[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes the result at the point and remembers the best point found.
        /// </summary>
        private double Evaluate(double[] point)
        {
            double value = levenbergMarquardtCalculation.ComputeExtremeResult((double[]) point.Clone());
            if (value < bestValue)
            {
                bestValue = value;
                Array.Copy(point, bestPoint, parameterCount);
            }
            return value;
        }
    }
}
