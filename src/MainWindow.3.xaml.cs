/*
 * Plots an observed series and a generated future series together on chartPlot2 when one of three
 * radio buttons is checked, with one handler each for Tmax, Rain and Srad. Each handler builds a
 * date axis for the base years (stBase to enBase) and a separate one for the future years (stFut
 * to enFut). Each year gets 365 daily slots or 12 monthly slots, depending on chkMonthly. The
 * values come from variables: the observed jagged arrays and the generated ...Out arrays. They are
 * flattened, or reduced to months, through functions. All three handlers share the lineObs and
 * lineFut fields, removing the graph stored there before building and storing a new one, so
 * repeated checks replace the two lines instead of stacking them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using OfficeOpenXml;
using System.Windows.Media;
using System.IO.MemoryMappedFiles;
using MathNet.Numerics.LinearAlgebra.Double;
using Accord.Math;
using System.Runtime.Serialization.Formatters.Binary;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    
    public partial class MainWindow : Window
    {
        private void rdTmaxplot_Checked(object sender, RoutedEventArgs e)
        {
            
        // Only TmaxOut is tested; when it is null the handler returns without touching the chart,
        // so lines drawn earlier for another variable stay visible.
        if (variables.TmaxOut != null) // Check if values has been generated
            {
                // Removing the stored graph first keeps a second check from drawing a new Obs line
                // over the old one; the field is reassigned to the new graph further down.
                if (lineObs != null) chartPlot2.Children.Remove(lineObs);   // Remove Previous plot
                int k = 0;
                // Every year gets exactly 365 daily slots regardless of leap years, or 12 monthly
                // ones. IsChecked is a bool?, so .Value throws InvalidOperationException if the
                // check box is ever indeterminate.
                int width = 365;
                if (chkMonthly.IsChecked.Value)
                    width = 12;

                // Size is years times slots per year: base years 1990 to 1992 give (1992 - 1990 +
                // 1) * 365 = 1095 daily or 36 monthly slots. SelectedItem is unboxed to int, so
                // both combo boxes need an int selected, or the unbox throws.
                DateTime[] time = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * width];                          // Setup daily timescale for Obs
                // Both year bounds are inclusive. An end one year before the start gives an empty
                // axis, and an earlier end gives a negative array size, which throws
                // OverflowException.
                for (int i = (int)stBase.SelectedItem; i <= (int)enBase.SelectedItem; i++)
                {
                    // Each slot is an offset from that year's 1 January, and k keeps counting
                    // across years, so year i, slot j lands at (i - start year) * width + j.
                    DateTime start = new DateTime(i, 01, 01);
                    for (int j = 0; j < width; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time[k] = start.AddMonths(j);
                        else
                            time[k] = start.AddDays(j);
                        k++;
                    }
                }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateObs = time;
                decimal[] num;
                // The boolean passed to the monthly helper differs by variable: Rain passes true,
                // while Tmax and Srad pass false.
                if (chkMonthly.IsChecked.Value)
                    num = functions.day2month_Dt_jagged(variables.Tmax, false);
                else
                    num = functions.To1DimJag(variables.Tmax);

                List<DateTime> xData = new List<DateTime>();
                List<double> yData = new List<double>();

                // The loop runs over the date slots and reads num by the same index. num must
                // therefore hold at least one value per slot, or num[i] throws
                // IndexOutOfRangeException; values beyond the last slot are not plotted.
                for (int i = 0; i < dateObs.Length; i++)
                {
                    xData.Add(dateObs[i]);
                    yData.Add(Convert.ToDouble(num[i]));
                }
                verax2.Content = "Tmax";

                // X and Y come from two separate sources that CompositeDataSource pairs by
                // position. Dates go through Date2.ConvertToDouble because the X mapping must
                // yield a double.
                var dataSource1 = new EnumerableDataSource<DateTime>(xData);
                dataSource1.SetXMapping(t => Date2.ConvertToDouble(t));
                var dataSource2 = new EnumerableDataSource<double>(yData);
                dataSource2.SetYMapping(y => y);
                var compositeDataSource = new CompositeDataSource(dataSource1, dataSource2);
                lineObs = new LineGraph(compositeDataSource);
                // Observed data is drawn as a thin red line and the future as a thin black one;
                // each Description supplies the legend entry.
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);
                
                // Daily values or summary
                if (lineFut != null) chartPlot2.Children.Remove(lineFut);   // Remove Previous plot
                // The future axis uses the same slot count per year as the observed axis but its
                // own year range, e.g. 2050 to 2059 monthly gives 10 * 12 = 120 slots.
                int width2 = 365;
                if (chkMonthly.IsChecked.Value)
                    width2 = 12;

                DateTime[] time1 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * width2];                          // Setup timescale for Future
                for (int i = (int)stFut.SelectedItem; i <= (int)enFut.SelectedItem; i++)
                {
                    // Each year's first slot is set to 1 January, and every later slot steps one
                    // day or month from the slot before it. With stFut 2050 and monthly slots,
                    // year 2052 occupies indices (2052 - 2050) * 12 = 24 through 35. The resulting
                    // dates match the offset scheme used for the observed axis.
                    time1[(i - (int)stFut.SelectedItem) * width2] = new DateTime(i, 01, 01);
                    for (int j = 1; j < width2; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time1[(i - (int)stFut.SelectedItem)*width2 + j] = time1[(i - (int)stFut.SelectedItem)*width2 + j-1].AddMonths(1);
                        else
                            time1[(i - (int)stFut.SelectedItem)*width2 + j] = time1[(i - (int)stFut.SelectedItem)*width2 + j-1].AddDays(1);
                       }
                   }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateKNN = time1;
                decimal[] numKNN;
                // Generated data uses day2month_daily and To1Dim rather than the jagged versions
                // used for observed data, with the same per-variable flag as the observed call.
                if (chkMonthly.IsChecked.Value)
                    numKNN = functions.day2month_daily(variables.TmaxOut, false);
                else
                    numKNN = functions.To1Dim(variables.TmaxOut);

                List<DateTime> xData1 = new List<DateTime>();
                List<double> yData1 = new List<double>();

                // As with the observed series, numKNN needs at least one value per future slot, or
                // the index read throws.
                for (int i = 0; i < dateKNN.Length; i++)
                {
                    xData1.Add(dateKNN[i]);
                    yData1.Add(Convert.ToDouble(numKNN[i]));
                }
                 // The axis label is set again to the same text, so verax2 shows the variable name
                 // after both lines are built.
                 verax2.Content = "Tmax";

                var dataSource11 = new EnumerableDataSource<DateTime>(xData1);
                dataSource11.SetXMapping(t1 => Date2.ConvertToDouble(t1));
                var dataSource21 = new EnumerableDataSource<double>(yData1);
                dataSource21.SetYMapping(y => y);
                var compositeDataSource1 = new CompositeDataSource(dataSource11, dataSource21);
                lineFut = new LineGraph(compositeDataSource1);
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new PenDescription("Future");
                // The future line is added after the Obs line, so it is the later of the two
                // children added to chartPlot2.
                chartPlot2.Children.Add(lineFut);
            }
        }

        /// <summary>
        /// Repeats the Tmax handler's steps with observed Rain and generated RainOut; only the
        /// data, the label and the true flag passed to both monthly helpers differ.
        /// </summary>
        private void rdRainplot_Checked(object sender, RoutedEventArgs e)
        {
            // When RainOut is null nothing is removed or drawn, so the chart keeps whatever was
            // plotted before.
            if (variables.RainOut != null) // Check if values has been generated
            {
                if (lineObs != null) chartPlot2.Children.Remove(lineObs);   // Remove Previous plot
                int k = 0;
                int width = 365;
                if (chkMonthly.IsChecked.Value)
                    width = 12;

                DateTime[] time = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * width];                          // Setup daily timescale for Obs
                for (int i = (int)stBase.SelectedItem; i <= (int)enBase.SelectedItem; i++)
                {
                    DateTime start = new DateTime(i, 01, 01);
                    for (int j = 0; j < width; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time[k] = start.AddMonths(j);
                        else
                            time[k] = start.AddDays(j);
                        k++;
                    }
                }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateObs = time;
                decimal[] num;
                // Rain is the only variable that passes true to the monthly reduction, both here
                // and for RainOut below.
                if (chkMonthly.IsChecked.Value)
                    num = functions.day2month_Dt_jagged(variables.Rain, true);
                else
                    num = functions.To1DimJag(variables.Rain);

                List<DateTime> xData = new List<DateTime>();
                List<double> yData = new List<double>();

                for (int i = 0; i < dateObs.Length; i++)
                {
                    xData.Add(dateObs[i]);
                    yData.Add(Convert.ToDouble(num[i]));
                }
                verax2.Content = "Rain";

                var dataSource1 = new EnumerableDataSource<DateTime>(xData);
                dataSource1.SetXMapping(t => Date2.ConvertToDouble(t));
                var dataSource2 = new EnumerableDataSource<double>(yData);
                dataSource2.SetYMapping(y => y);
                var compositeDataSource = new CompositeDataSource(dataSource1, dataSource2);
                lineObs = new LineGraph(compositeDataSource);
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                // Daily values or summary
                if (lineFut != null) chartPlot2.Children.Remove(lineFut);   // Remove Previous plot
                int width2 = 365;
                if (chkMonthly.IsChecked.Value)
                    width2 = 12;

                // The future year range is read from the current stFut and enFut selections each
                // time this handler runs.
                DateTime[] time1 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * width2];                          // Setup timescale for Future
                for (int i = (int)stFut.SelectedItem; i <= (int)enFut.SelectedItem; i++)
                {
                    time1[(i - (int)stFut.SelectedItem) * width2] = new DateTime(i, 01, 01);
                    for (int j = 1; j < width2; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time1[(i - (int)stFut.SelectedItem) * width2 + j] = time1[(i - (int)stFut.SelectedItem) * width2 + j - 1].AddMonths(1);
                        else
                            time1[(i - (int)stFut.SelectedItem) * width2 + j] = time1[(i - (int)stFut.SelectedItem) * width2 + j - 1].AddDays(1);
                    }
                }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateKNN = time1;
                decimal[] numKNN;
                // Same flag as the observed Rain call above, so both series go through the monthly
                // reduction in the same mode.
                if (chkMonthly.IsChecked.Value)
                    numKNN = functions.day2month_daily(variables.RainOut, true);
                else
                    numKNN = functions.To1Dim(variables.RainOut);

                List<DateTime> xData1 = new List<DateTime>();
                List<double> yData1 = new List<double>();

                for (int i = 0; i < dateKNN.Length; i++)
                {
                    xData1.Add(dateKNN[i]);
                    yData1.Add(Convert.ToDouble(numKNN[i]));
                }
                verax2.Content = "Rain";

                var dataSource11 = new EnumerableDataSource<DateTime>(xData1);
                dataSource11.SetXMapping(t1 => Date2.ConvertToDouble(t1));
                var dataSource21 = new EnumerableDataSource<double>(yData1);
                dataSource21.SetYMapping(y => y);
                var compositeDataSource1 = new CompositeDataSource(dataSource11, dataSource21);
                lineFut = new LineGraph(compositeDataSource1);
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new PenDescription("Future");
                chartPlot2.Children.Add(lineFut);
            }
        }

        /// <summary>
        /// Repeats the Tmax handler's steps with observed Srad and generated SradOut; like Tmax, it
        /// passes false to both monthly helpers.
        /// </summary>
        private void rdSradplot_Checked(object sender, RoutedEventArgs e)
        {

            // When SradOut is null the handler returns without touching the chart, so a previously
            // drawn variable stays visible.
            if (variables.SradOut != null) // Check if values has been generated
            {
                if (lineObs != null) chartPlot2.Children.Remove(lineObs);   // Remove Previous plot
                int k = 0;
                int width = 365;
                if (chkMonthly.IsChecked.Value)
                    width = 12;

                DateTime[] time = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * width];                          // Setup daily timescale for Obs
                for (int i = (int)stBase.SelectedItem; i <= (int)enBase.SelectedItem; i++)
                {
                    DateTime start = new DateTime(i, 01, 01);
                    for (int j = 0; j < width; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time[k] = start.AddMonths(j);
                        else
                            time[k] = start.AddDays(j);
                        k++;
                    }
                }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateObs = time;
                decimal[] num;
                // The observed monthly values come from the jagged-array helper, while the
                // generated series below uses day2month_daily. Both calls must return one value
                // per monthly slot for the index loops to succeed.
                if (chkMonthly.IsChecked.Value)
                    num = functions.day2month_Dt_jagged(variables.Srad, false);
                else
                    num = functions.To1DimJag(variables.Srad);

                List<DateTime> xData = new List<DateTime>();
                List<double> yData = new List<double>();

                for (int i = 0; i < dateObs.Length; i++)
                {
                    xData.Add(dateObs[i]);
                    yData.Add(Convert.ToDouble(num[i]));
                }
                verax2.Content = "Srad";

                var dataSource1 = new EnumerableDataSource<DateTime>(xData);
                dataSource1.SetXMapping(t => Date2.ConvertToDouble(t));
                var dataSource2 = new EnumerableDataSource<double>(yData);
                dataSource2.SetYMapping(y => y);
                var compositeDataSource = new CompositeDataSource(dataSource1, dataSource2);
                lineObs = new LineGraph(compositeDataSource);
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                // Daily values or summary
                if (lineFut != null) chartPlot2.Children.Remove(lineFut);   // Remove Previous plot
                int width2 = 365;
                if (chkMonthly.IsChecked.Value)
                    width2 = 12;

                // As in the other handlers, the future axis depends only on stFut, enFut and
                // chkMonthly, not on the observed range built above.
                DateTime[] time1 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * width2];                          // Setup timescale for Future
                for (int i = (int)stFut.SelectedItem; i <= (int)enFut.SelectedItem; i++)
                {
                    time1[(i - (int)stFut.SelectedItem) * width2] = new DateTime(i, 01, 01);
                    for (int j = 1; j < width2; j++)
                    {
                        if (chkMonthly.IsChecked.Value)
                            time1[(i - (int)stFut.SelectedItem) * width2 + j] = time1[(i - (int)stFut.SelectedItem) * width2 + j - 1].AddMonths(1);
                        else
                            time1[(i - (int)stFut.SelectedItem) * width2 + j] = time1[(i - (int)stFut.SelectedItem) * width2 + j - 1].AddDays(1);
                    }
                }

                // Adjust "Daily" values to month if chosen
                DateTime[] dateKNN = time1;
                decimal[] numKNN;
                if (chkMonthly.IsChecked.Value)
                    numKNN = functions.day2month_daily(variables.SradOut, false);
                else
                    numKNN = functions.To1Dim(variables.SradOut);

                List<DateTime> xData1 = new List<DateTime>();
                List<double> yData1 = new List<double>();

                for (int i = 0; i < dateKNN.Length; i++)
                {
                    xData1.Add(dateKNN[i]);
                    yData1.Add(Convert.ToDouble(numKNN[i]));
                }
                // The label repeats the observed series' value, so verax2 reads Srad for both
                // lines.
                verax2.Content = "Srad";

                var dataSource11 = new EnumerableDataSource<DateTime>(xData1);
                dataSource11.SetXMapping(t1 => Date2.ConvertToDouble(t1));
                var dataSource21 = new EnumerableDataSource<double>(yData1);
                dataSource21.SetYMapping(y => y);
                var compositeDataSource1 = new CompositeDataSource(dataSource11, dataSource21);
                lineFut = new LineGraph(compositeDataSource1);
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new PenDescription("Future");
                // The new future graph replaces the one removed earlier in this handler and stays
                // in lineFut for the next handler to remove.
                chartPlot2.Children.Add(lineFut);
                
            }
        }

    }
}
