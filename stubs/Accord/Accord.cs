// Stand-in for Accord.NET, which no package registry here serves. It holds only the matrix and
// statistics calls that Calculater's funct class makes for the Mahalanobis distance, and hands
// the work to Math.NET Numerics.
using MathNet.Numerics.LinearAlgebra;

namespace Accord.Math
{
    public static class Matrix
    {
        public static double[,] Transpose(double[,] a)
        {
            return Matrix<double>.Build.DenseOfArray(a).Transpose().ToArray();
        }

        public static double[,] Inverse(double[,] a)
        {
            return Matrix<double>.Build.DenseOfArray(a).Inverse().ToArray();
        }

        /// <summary>
        /// The matrix product a * b.
        /// </summary>
        public static double[,] Dot(double[,] a, double[,] b)
        {
            return (Matrix<double>.Build.DenseOfArray(a) * Matrix<double>.Build.DenseOfArray(b)).ToArray();
        }
    }
}

namespace Accord.Statistics
{
    public static class Measures
    {
        /// <summary>
        /// The sample covariance matrix (n - 1) of the array's columns.
        /// </summary>
        public static double[,] Covariance(double[,] values)
        {
            var m = Matrix<double>.Build.DenseOfArray(values);
            var means = m.ColumnSums() / m.RowCount;
            var centred = m - Matrix<double>.Build.Dense(m.RowCount, m.ColumnCount, (i, j) => means[j]);
            return (centred.TransposeThisAndMultiply(centred) / (m.RowCount - 1)).ToArray();
        }
    }
}
