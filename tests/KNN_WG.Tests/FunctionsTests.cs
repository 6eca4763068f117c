/*
 * Writes a small workbook with EPPlus and reads it back through sheetRead and excelRead. Also
 * checks the table builders, the row-after-row flattening, the daily-to-monthly means and totals
 * and both scores. Expected values are worked by hand from days whose value is their index in the
 * year.
 */
using System;
using System.Data;
using System.IO;
using OfficeOpenXml;
using Xunit;

namespace KNN_WG.Tests
{
    public class FunctionsTests
    {
        // One 365-day year whose value on each day is its index in the year, 0 to 364.
        static double[] year(double offset)
        {
            double[] days = new double[365];
            for (int d = 0; d < 365; d++) days[d] = d + offset;
            return days;
        }

        [Fact]
        public void Workbook_sheets_and_rows_are_read_as_the_load_step_needs()
        {
            // A GUID name keeps runs from sharing a file, and the finally block deletes it even
            // when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (ExcelPackage package = new ExcelPackage(new FileInfo(file)))
            {
                package.Workbook.Worksheets.Add("Notes").Cells[1, 1].Value = "station notes";
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Station");
                sheet.Cells[1, 1].Value = "Date";
                sheet.Cells[1, 2].Value = "Tmin";
                sheet.Cells[1, 3].Value = "Rain";
                sheet.Cells[2, 1].Value = 1981001;
                sheet.Cells[2, 2].Value = 3.5;
                sheet.Cells[3, 1].Value = 1981002;
                sheet.Cells[3, 2].Value = -1.25;
                // Rain is set only on the second data row, leaving the first one's Rain cell empty
                // for the check below.
                sheet.Cells[3, 3].Value = 12;
                package.Save();
            }
            try
            {
                Assert.Equal(new[] { "Notes", "Station" }, functions.sheetRead(file));

                DataTable dt = functions.excelRead(file, "Station");

                // The header row counts as a row, so two data rows give three.
                Assert.Equal(3, dt.Rows.Count);
                Assert.Equal(3, dt.Columns.Count);
                Assert.Equal("Date", dt.Rows[0][0].ToString());
                Assert.Equal("1981001", dt.Rows[1][0].ToString());
                Assert.Equal(-1.25, Convert.ToDouble(dt.Rows[2][1].ToString()));
                Assert.Equal("", dt.Rows[1][2].ToString());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Output_tables_hold_a_row_per_year_and_a_row_per_value()
        {
            double[,] output = new double[2, 365];
            // Only the last cell is set, so the check below shows that row and column order are
            // kept.
            output[1, 364] = 7.5;

            DataTable daily = functions.array2dt(output);
            DataTable monthly = functions.array2dt1Dim(new decimal[] { 1, 2, 3 });

            Assert.Equal(2, daily.Rows.Count);
            Assert.Equal(365, daily.Columns.Count);
            Assert.Equal(7.5, daily.Rows[1][364]);
            Assert.Single(monthly.Columns);
            Assert.Equal(3m, monthly.Rows[2][0]);
        }

        [Fact]
        public void Series_are_flattened_row_after_row()
        {
            Assert.Equal(new decimal[] { 1, 2, 3, 4, 5, 6 }, functions.To1Dim(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
            Assert.Equal(new decimal[] { 1, 2, 3 }, functions.To1DimJag(new[] { new double[] { 1, 2 }, new double[] { 3 } }));
        }

        [Fact]
        public void Months_are_means_or_totals_of_their_days()
        {
            double[][] years = { year(0), year(1000) };

            decimal[] means = functions.day2month_Dt_jagged(years);
            decimal[] totals = functions.day2month_Dt_jagged(years, true);

            Assert.Equal(24, means.Length);
            // January holds days 0 to 30, whose mean is 15.
            Assert.Equal(15m, means[0]);
            // February is days 31 to 58 of the 365-day year.
            Assert.Equal(44.5m, means[1]);
            // December holds days 334 to 364: (334 + 364) / 2 = 349.
            Assert.Equal(349m, means[11]);
            // The second year adds 1000 to every day, so its January starts the output at index 12
            // with 1015.
            Assert.Equal(1015m, means[12]);
            // Days 0 to 30 total 31 * 15 = 465.
            Assert.Equal(465m, totals[0]);
            Assert.Equal(28 * 44.5m, totals[1]);
        }

        [Fact]
        public void Rectangular_output_gives_the_same_months_as_jagged_input()
        {
            double[,] output = new double[1, 365];
            double[] days = year(0);
            for (int d = 0; d < 365; d++) output[0, d] = days[d];

            Assert.Equal(functions.day2month_Dt_jagged(new[] { days }, true), functions.day2month_daily(output, true));
        }

        [Fact]
        public void Monthly_rows_are_kept_and_null_stays_null()
        {
            double[] months = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

            // A 12-value row is returned unchanged even with sum set.
            Assert.Equal(new decimal[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, functions.day2month_Dt_jagged(new[] { months }, true));
            Assert.Null(functions.day2month_Dt_jagged(null));
            Assert.Null(functions.day2month_daily(null));
        }

        [Fact]
        public void Nash_Sutcliffe_is_one_for_a_perfect_series_and_zero_for_the_observed_mean()
        {
            decimal[] observed = { 1, 2, 3 };

            // The longer series is paired only as far as the shorter one.
            Assert.Equal(1, functions.nash_sutclif(observed, new decimal[] { 1, 2, 3, 100 }));
            // With mean 2, the error 1 + 0 + 1 equals the spread 1 + 0 + 1, giving 1 - 1 = 0.
            Assert.Equal(0, functions.nash_sutclif(observed, new decimal[] { 2, 2, 2 }));
        }

        [Fact]
        public void Index_of_agreement_is_one_for_a_perfect_series_and_as_worked_by_hand()
        {
            decimal[] observed = { 1, 2, 3 };

            // Identical series leave no error, so the index is 1.
            Assert.Equal(1, functions.d_coeef(observed, observed));
            // Mean 2: sum of squared errors 0 + 1 + 1 = 2, potential error 4 + 1 + 9 = 14.
            Assert.Equal(1 - 2.0 / 14, functions.d_coeef(observed, new decimal[] { 1, 1, 4 }), 12);
        }
    }
}
