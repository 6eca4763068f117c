/*
 * Generates synthetic daily weather series by K-nearest-neighbour resampling of historical days.
 * For each output day, funct.neighborMatrix gathers a 15-day window centred on the same calendar
 * day from every base year. funct.mohavaliance then scores each pool day by its Mahalanobis
 * distance from the previous generated day. knnGen draws one of the 15 closest days with fixed,
 * declining weights and copies all variables of that historical day. That pick becomes the state
 * for the next day, so days must be generated in order; inputs are [year, day] arrays of 365 days
 * with -999 marking missing values.
 */
using Accord.Math;
using System;
using System.Linq;

namespace KNN_WG
{
    class Calculater
    {
        /// <summary>
        /// Returns one [year, day] array per input variable, each with CalibPeriod + PredictPeriod
        /// rows of 365 days. Random is created without a seed, so separate runs give different
        /// series.
        /// </summary>
        public static double[][,] knnGen(double[][,] varIN, int startBase, int endBase, int CalibPeriod, int PredictPeriod)
        {
            //varIN is variables order: T min, T max, Rain, Rs, Rh, WS, ETo
            int noVars = varIN.Length;
            // The pool is read only from rows 0 to years - 1 of each input, whatever startBase is.
            int years = endBase - startBase + 1;
            double[][,] varOut = new double[noVars][,];
            for (int j = 0; j < noVars; j++)
            {
                varOut[j] = new double[PredictPeriod + CalibPeriod, 365];
            }
            funct function = new funct();
            Random rnd = new Random();
            double[] lastVariables = new double[noVars];
            for (int j = 0; j < noVars; j++)
            {
                // The starting state is day 364 of the row just before the last CalibPeriod rows
                // of each input; e.g. 30 rows and CalibPeriod 5 give row 24.
                lastVariables[j] = varIN[j][varIN[j].GetLength(0) - CalibPeriod - 1, 364];
            }
            for (int i = 0; i < CalibPeriod + PredictPeriod; i++)
            {
                for (int d = 0; d < 365; d++)
                {
                    // Each base year contributes days d-7 to d+7, so 20 base years give a pool of
                    // 300 candidates.
                    int boxnum = years * 15;//15DayPeriod
                    int j = d;
                    double[,] CovarArray = new double[noVars, noVars];


                    double[,] covarPoint = new double[boxnum, 1];//There are year * 15 neighbours for the pooling day
                    int[] sortindex = new int[boxnum];//store the sorted index
                    #region find condition and covarianvce
                    //find the store the observation value of environment variables

                    Tuple<double[,], int[,]> hold = function.neighborMatrix(varIN, years, j, boxnum);
                    // Row p of Mvarobserve holds the variables of pool day p, and row p of
                    // neighborind holds that day's [year, day] position in varIN.
                    double[,] Mvarobserve = hold.Item1;
                    int[,] neighborind = hold.Item2;


                    //find  mohavalice distance for each neighbor point with unknown one

                    double[] stestate = function.mohavaliance(varIN, Mvarobserve, lastVariables, years, j, boxnum);

                    // sortindex starts as the identity so that, after the sort, it still records
                    // which pool position each distance came from.
                    for (int s = 0; s < boxnum; s++)
                    {
                        sortindex[s] = s;
                    }

                    // Array.Sort orders the distances ascending and moves sortindex in step, so
                    // sortindex[s] is the pool position of the s-th smallest distance.
                    Array.Sort(stestate, sortindex);



                    #endregion

                    #region finding the first KNN neighbor
                    //Resample k neighbors from M samples using the Kernel method
                    //k = 15
                    //M = boxnum = 15 * number of years
                    int size = 15;
                    double[] tempo = new double[size];

                    #region collect 15 smallest mohavolice distance
                    // The 15 smallest distances are the candidates, which needs a pool of at least
                    // 15, that is, at least one base year.
                    System.Array.Copy(stestate, 0, tempo, 0, size);//start copy at 0 to 0
                    // WK holds cumulative weights: the gap before each entry is the chance of
                    // drawing that rank, shrinking from 0.3014 for the nearest day to 0.0201 for
                    // the 15th, so closer days are drawn more often.
                    double[] WK = new double[] { 0, 0.3014, 0.4521, 0.5525, 0.6279, 0.6882, 0.7384, 0.7815, 0.8191, 0.8526, 0.8828, 0.9101, 0.9353, 0.9584, 0.9800, 1.0001 };
                    //Generate a random point between [0 WK15]
                    double rand = 0;
                    rand = rnd.NextDouble() * WK[size];
                    //find closest number whichiis bigger than the random number
                    int xks = 0;
                    // The loop leaves xks at the last rank whose cumulative weight is at most
                    // rand; since rand lies in [0, WK[15]), xks runs from 0 to 14. Example: rand =
                    // 0.5 passes WK[2] = 0.4521 and stops at WK[3] = 0.5525, so xks = 2, the third
                    // nearest day.
                    for (int k = 0; k <= size; k++)
                    {
                        if (WK[k] > rand)
                        {
                            break;
                        }
                        xks = k;
                    }

                    // tempo[xks] equals stestate[xks]; IndexOf returns the first sorted position
                    // holding that distance, so among tied distances the earliest one is used.
                    int mind = Array.IndexOf(stestate, tempo[xks]);
                    #endregion
                    int preind = 0;
                    // sortindex turns the sorted rank back into a pool position, which indexes
                    // both Mvarobserve and neighborind.
                    int modi = sortindex[mind];//reversing sorting
                    preind = modi;
                    #endregion

                    #region collect all variables
                    for (int k = 0; k < noVars; k++)
                    {
                        // neighborind maps a pool position to its [year, day] in varIN. Every
                        // variable for the output day comes from that one historical day, which
                        // keeps the variables consistent with each other. A missing value takes
                        // the pool's replacement mean.
                        varOut[k][i, d] = varIN[k][neighborind[preind, 0], neighborind[preind, 1]];
                        if (varOut[k][i, d] == -999) varOut[k][i, d] = Mvarobserve[preind, k];
                        // The chosen values become the state that the next day's distances are
                        // measured from, and this carries over from day 364 to day 0 of the next
                        // output year.
                        lastVariables[k] = varOut[k][i, d];
                    }
                    #endregion

                }

            }
            return varOut;

        }
    }

    //The class is used to collect the neighbouring days and their distances
    class funct
    {
        #region Neighbored observation data
        /// <summary>
        /// Builds the pool for calendar day dayobserv from per base years. Both returned matrices
        /// have boxnum rows, which must be at least 15 * per, or the row index overruns.
        /// </summary>
        public Tuple<double[,], int[,]> neighborMatrix(double[][,] varIN, int per, int dayobserv, int boxnum)
        {
            int year_bdy, day_bdy;
            int point;
            var noVars = varIN.Length;
            double[,] M_varObser = new double[boxnum, noVars];
            int[,] ind_matrix = new int[boxnum, 2];


            for (int i = 0; i < per; i++)
            {
                for (int k = -7; k < 8; k++)
                {
                    // Both branches give 15 * i + (k + 7), because 15 * 0 is 0; e.g. i = 2, k = -7
                    // gives row 30.
                    if (i == 0)
                    {
                        point = k + 7;
                    }
                    else
                    {
                        point = (15 * i) + (k + 7);
                    }

                    #region BoundaryHandling
                    // Windows that cross a year edge use the end of the previous year or the start
                    // of the next. The first year has no previous year, so its early offsets fold
                    // to days 0 to 6. The last year has no next, so offsets past 364 move back 7
                    // days; e.g. day 362 with k = 5 reads day 360.
                    if ((dayobserv + k) < 0 && i != 0)
                    {
                        year_bdy = i - 1;
                        day_bdy = dayobserv + k + 365;

                    }
                    else if ((dayobserv + k) > 364 & i == per - 1)
                    {
                        year_bdy = i;
                        day_bdy = dayobserv + k - 7;

                    }
                    else if ((dayobserv + k) > 364)
                    {
                        year_bdy = i + 1;
                        day_bdy = dayobserv + k - 365;

                    }
                    else if ((dayobserv + k) < 0 && i == 0)
                    {
                        year_bdy = i;
                        day_bdy = k + 7;

                    }
                    else
                    {
                        year_bdy = i;
                        day_bdy = dayobserv + k;
                    }
                    #endregion
                    //the collect the var data
                    for (int j = 0; j < noVars; j++)
                    {
                        // A missing value (-999) is replaced by the mean of the variable's values
                        // that are not missing, so that it does not distort the covariance.
                        if (varIN[j][year_bdy, day_bdy] != -999)
                        {
                            M_varObser[point, j] = varIN[j][year_bdy, day_bdy];
                        }
                        else
                        {
                            // Cast<double> flattens the whole array, so the mean spans every year
                            // and day of that variable rather than just the pool, and it is
                            // recomputed for each missing value. If every value is -999, Average
                            // receives an empty sequence and throws.
                            M_varObser[point, j] = varIN[j].Cast<double>().Where(v => v != -999).Average();
                        }
                    }
                    ind_matrix[point, 0] = year_bdy;
                    ind_matrix[point, 1] = day_bdy;
                }
            }
            Tuple<double[,], int[,]> returnval = new Tuple<double[,], int[,]>(M_varObser, ind_matrix);
            return returnval;
        }

        #endregion
        #region estimate distance between neighbours
        /// <summary>
        /// Returns, for each pool row, sqrt((Xt - x) C^-1 (Xt - x)^T), where x is that day's values
        /// and C is the covariance of Ct. It walks the same window and boundary rules as
        /// neighborMatrix, so each slot matches the same row of Ct and of its index matrix.
        /// </summary>
        public double[] mohavaliance(double[][,] varIN, double[,] Ct, double[] Xt, int per, int dayobserv, int boxnum)
        {
            //X- UnknownVariable
            int noVars = varIN.Length;

            //this will keep store the mohavalice distance the observed point
            double[] move_surface = new double[boxnum];

            for (int i = 0; i < per; i++)
            {
                for (int k = -7; k < 8; k++)
                {
                    int point;
                    #region getting the neighbours of the location of interest
                    if (i == 0)
                    {
                        point = k + 7;
                    }
                    else
                    {
                        point = (15 * i) + (k + 7);
                    }

                    int year_bdy, day_bdy;
                    if ((dayobserv + k) < 0 && i != 0)
                    {
                        year_bdy = i - 1;
                        day_bdy = dayobserv + k + 365;

                    }
                    else if ((dayobserv + k) > 364 & i == per - 1)
                    {
                        year_bdy = i;
                        day_bdy = dayobserv + k - 7;

                    }
                    else if ((dayobserv + k) > 364)
                    {
                        year_bdy = i + 1;
                        day_bdy = dayobserv + k - 365;

                    }
                    else if ((dayobserv + k) < 0 && i == 0)
                    {
                        year_bdy = i;
                        day_bdy = k + 7;

                    }
                    else
                    {
                        year_bdy = i;
                        day_bdy = dayobserv + k;
                    }
                    #endregion


                    double[] Covariance = new double[noVars];


                    for (int j = 0; j < noVars; j++)
                    {
                        // These values come straight from varIN, without the missing-value
                        // replacement that was applied to Ct.
                        Covariance[j] = varIN[j][year_bdy, day_bdy];
                    }

                    double[,] demean_vector = new double[1, noVars];


                    // Xt needs one entry per variable, and the result is a 1 x n row vector.
                    for (int j = 0; j < Xt.Length; j++)
                    {
                        demean_vector[0, j] = Xt[j] - Covariance[j];
                    }

                    double[,] Mat = Matrix.Transpose(demean_vector);

                    // Accord's Covariance treats each column of Ct as a variable, giving an n x n
                    // matrix that must be non-singular for the inverse below.
                    double[,] Cthodny = Accord.Statistics.Measures.Covariance(Ct);

                    Cthodny = Matrix.Inverse(Cthodny);

                    double[,] INVOX = Matrix.Dot(Cthodny, Mat);

                    // A row vector times C^-1 times a column vector gives a 1 x 1 matrix holding
                    // the squared distance.
                    double[,] INVOXTempra = Matrix.Dot(demean_vector, INVOX);

                    move_surface.SetValue(Math.Sqrt(INVOXTempra[0, 0]), point);


                }


            }

            return move_surface;

        }
        #endregion
    }
}
