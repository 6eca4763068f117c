/*
 * Checks the generator on three years of seeded random daily data for three variables. Each output
 * day must equal one historical day in all three variables at once. The output keeps three rows of
 * 365 days per variable, and a -999 value yields no NaN in the output.
 */
using System;
using Xunit;

namespace KNN_WG.Tests
{
    public class CalculaterTests
    {
        // Three years of made-up daily series for three variables, all values distinct.
        static double[][,] series()
        {
            // The fixed seed gives the same series on every run, so a failure can be reproduced.
            Random rnd = new Random(7);
            double[][,] varIN = new double[3][,];
            for (int v = 0; v < 3; v++)
            {
                varIN[v] = new double[3, 365];
                for (int y = 0; y < 3; y++)
                    for (int d = 0; d < 365; d++)
                        varIN[v][y, d] = v * 100 + rnd.NextDouble() * 10;
            }
            return varIN;
        }

        [Fact]
        public void Generate_copies_every_output_day_from_one_historical_day()
        {
            double[][,] varIN = series();

            double[][,] varOut = Calculater.knnGen(varIN, 1981, 1983, 2, 1);

            Assert.Equal(3, varOut.Length);
            for (int i = 0; i < 3; i++)
            {
                for (int d = 0; d < 365; d++)
                {
                    // All three variables must match at the same year and day h, so a day built
                    // from parts of different historical days fails.
                    bool found = false;
                    for (int y = 0; y < 3 && !found; y++)
                        for (int h = 0; h < 365 && !found; h++)
                            found = varOut[0][i, d] == varIN[0][y, h] && varOut[1][i, d] == varIN[1][y, h] && varOut[2][i, d] == varIN[2][y, h];
                    Assert.True(found, "output year " + i + ", day " + d);
                }
            }
            foreach (double[,] v in varOut)
            {
                Assert.Equal(3, v.GetLength(0));
                Assert.Equal(365, v.GetLength(1));
            }
        }

        [Fact]
        public void Generate_runs_with_a_missing_value()
        {
            double[][,] varIN = series();
            // -999 marks the missing value.
            varIN[1][1, 100] = -999;

            double[][,] varOut = Calculater.knnGen(varIN, 1981, 1983, 2, 1);

            foreach (double[,] v in varOut)
            {
                Assert.Equal(3, v.GetLength(0));
                foreach (double x in v) Assert.False(double.IsNaN(x));
            }

            // The missing day sits in year 1's pool row for day 100 and takes the mean of the
            // values that are not missing.
            double[,] pool = new funct().neighborMatrix(varIN, 3, 100, 45).Item1;
            double sum = 0;
            // Every value of variable 1 except the missing one is summed, leaving 3 * 365 - 1 =
            // 1094 values for the mean.
            foreach (double x in varIN[1]) if (x != -999) sum += x;
            Assert.Equal(sum / (3 * 365 - 1), pool[15 + 7, 1], 9);
        }
    }
}
