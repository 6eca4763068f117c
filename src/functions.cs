using ExcelDataReader;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace KNN_WG
{
    /// <summary>
    /// Helpers for MainWindow: workbook reading, tables, series conversions, scores and chart
    /// export.
    /// </summary>
    class functions
    {
        #region workbook
        /// <summary>
        /// The workbook's sheet names in workbook order. Both .xlsx and .xls are read.
        /// </summary>
        public static string[] sheetRead(string fileName)
        {
            List<string> names = new List<string>();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    names.Add(reader.Name);
                } while (reader.NextResult());
            }
            return names.ToArray();
        }

        /// <summary>
        /// Every row of the sheet, the first row included, with one column per sheet column. An
        /// empty cell gives an empty value.
        /// </summary>
        public static DataTable excelRead(string fileName, string sheetName)
        {
            DataTable dt = new DataTable();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Name != sheetName && reader.NextResult())
                {
                }
                for (int j = 0; j < reader.FieldCount; j++)
                {
                    dt.Columns.Add();
                }
                while (reader.Read())
                {
                    DataRow row = dt.NewRow();
                    for (int j = 0; j < reader.FieldCount; j++)
                    {
                        row[j] = reader.GetValue(j);
                    }
                    dt.Rows.Add(row);
                }
            }
            return dt;
        }
        #endregion

        #region tables and series
        /// <summary>
        /// One row per year row and one column per day.
        /// </summary>
        public static DataTable array2dt(double[,] values)
        {
            DataTable dt = new DataTable();
            for (int j = 0; j < values.GetLength(1); j++)
            {
                dt.Columns.Add("Day" + (j + 1), typeof(double));
            }
            for (int i = 0; i < values.GetLength(0); i++)
            {
                DataRow row = dt.NewRow();
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    row[j] = values[i, j];
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// One column with one row per value.
        /// </summary>
        public static DataTable array2dt1Dim(decimal[] values)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Value", typeof(decimal));
            for (int i = 0; i < values.Length; i++)
            {
                dt.Rows.Add(values[i]);
            }
            return dt;
        }

        /// <summary>
        /// The values row after row.
        /// </summary>
        public static decimal[] To1Dim<T>(T[,] values)
        {
            // foreach walks a rectangular array row after row.
            List<decimal> result = new List<decimal>();
            foreach (T value in values)
            {
                result.Add(Convert.ToDecimal(value));
            }
            return result.ToArray();
        }

        /// <summary>
        /// The values row after row.
        /// </summary>
        public static decimal[] To1DimJag<T>(T[][] values)
        {
            List<decimal> result = new List<decimal>();
            for (int i = 0; i < values.Length; i++)
            {
                for (int j = 0; j < values[i].Length; j++)
                {
                    result.Add(Convert.ToDecimal(values[i][j]));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Same as day2month_Dt_jagged, for a rectangular array.
        /// </summary>
        public static decimal[] day2month_daily(double[,] values, bool sum = false)
        {
            if (values == null) return null;
            double[][] rows = new double[values.GetLength(0)][];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = new double[values.GetLength(1)];
                for (int j = 0; j < rows[i].Length; j++)
                {
                    rows[i][j] = values[i, j];
                }
            }
            return day2month_Dt_jagged(rows, sum);
        }

        /// <summary>
        /// Each year row of 365 days becomes 12 monthly values, row after row: the mean of the
        /// month's days, or their total when sum is true. A row of 12 values is monthly data
        /// already and is kept as it is. A null array gives null.
        /// </summary>
        public static decimal[] day2month_Dt_jagged(double[][] values, bool sum = false)
        {
            if (values == null) return null;
            // The 365-day year the program uses has no 29 February.
            int[] monthDays = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            List<decimal> result = new List<decimal>();
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].Length == 12)
                {
                    for (int m = 0; m < 12; m++) result.Add(Convert.ToDecimal(values[i][m]));
                    continue;
                }
                int day = 0;
                for (int m = 0; m < 12; m++)
                {
                    decimal total = 0;
                    for (int d = 0; d < monthDays[m]; d++)
                    {
                        total += Convert.ToDecimal(values[i][day]);
                        day++;
                    }
                    if (sum) result.Add(total);
                    else result.Add(total / monthDays[m]);
                }
            }
            return result.ToArray();
        }
        #endregion

        #region scores
        /// <summary>
        /// Nash-Sutcliffe efficiency 1 - sum((o - s)^2) / sum((o - mean(o))^2). Values are paired
        /// by position as far as the shorter series.
        /// </summary>
        public static double nash_sutclif(decimal[] observed, decimal[] simulated)
        {
            double mean = observed.Take(simulated.Length).Average(o => (double)o);
            double error = observed.Zip(simulated, (o, s) => Math.Pow((double)(o - s), 2)).Sum();
            double spread = observed.Take(simulated.Length).Sum(o => Math.Pow((double)o - mean, 2));
            return 1 - error / spread;
        }

        /// <summary>
        /// Willmott's index of agreement 1 - sum((o - s)^2) / sum((|s - mean(o)| + |o - mean(o)|)^2),
        /// paired by position as far as the shorter series.
        /// </summary>
        public static double d_coeef(decimal[] observed, decimal[] simulated)
        {
            double mean = observed.Take(simulated.Length).Average(o => (double)o);
            double error = observed.Zip(simulated, (o, s) => Math.Pow((double)(o - s), 2)).Sum();
            double potential = observed.Zip(simulated, (o, s) => Math.Pow(Math.Abs((double)s - mean) + Math.Abs((double)o - mean), 2)).Sum();
            return 1 - error / potential;
        }
        #endregion

        /// <summary>
        /// Asks for a PNG file name and writes the chart to it as it shows on screen.
        /// </summary>
        public static void export_d3_to_Pic(ChartPlotter plotter)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Save Chart Picture.";
            dialog.Filter = "PNG Image(*.png)|*.png";
            if (dialog.ShowDialog() == true)
            {
                // The chart is drawn through a brush so that its place in the window does not
                // shift the picture.
                Rect bounds = new Rect(0, 0, plotter.ActualWidth, plotter.ActualHeight);
                DrawingVisual visual = new DrawingVisual();
                using (DrawingContext context = visual.RenderOpen())
                {
                    context.DrawRectangle(new VisualBrush(plotter), null, bounds);
                }
                RenderTargetBitmap bitmap = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(visual);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (FileStream stream = File.Create(dialog.FileName))
                {
                    encoder.Save(stream);
                }
            }
        }
    }
}
