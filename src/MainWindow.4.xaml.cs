/*
 * Draws observed and future series for humidity, wind speed and ETo on chartPlot2, and computes an
 * RMSE between two series that getDataForIndex returns for the selected variable. Each plot
 * handler removes the previous lineObs and lineFut graphs and builds a date axis for the base
 * years (stBase to enBase) and the future years (stFut to enFut). It then flattens or
 * monthly-aggregates the matching values and adds a red observed line and a black future line. The
 * lineObs and lineFut fields are shared by these handlers, so the handler that ran last owns the
 * two lines on the chart. chkMonthly selects 365 points or 12 points per year, and toggling it
 * clears the plot radio buttons so that the next selection redraws.
 */
using Accord;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows.Forms;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        /// <summary>
        /// Runs when the humidity radio button becomes checked. Nothing happens until
        /// variables.HumidOut has been filled, so the chart keeps whatever it showed before.
        /// </summary>
        private void rdHumidplot_Checked(object sender, RoutedEventArgs e)
        {
            
            if (variables.HumidOut != null)
            {
                // Removing the previous observed line first keeps the chart from stacking one Obs
                // line per selection; on the first call lineObs is still null and nothing is
                // removed.
                if (this.lineObs != null)
                {
                    this.chartPlot2.Children.Remove(this.lineObs);
                }

                //Plot climate data(observed & future)
                int counter_01 = 0;
                // Each year gets a fixed number of points: 365 daily points, or 12 when monthly is
                // checked. In a leap year the daily list therefore ends on 30 December.
                int days_in_year = 365;
                if (chkMonthly.IsChecked.Value) days_in_year = 12;

                // The length is years times points per year. For base years 2001 to 2003 in
                // monthly mode that is (2003 - 2001 + 1) * 12 = 36 dates. SelectedItem is cast
                // straight to int, so the combo boxes must hold int years.
                DateTime[] date_list = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * days_in_year];
                for (int ii = (int)stBase.SelectedItem; ii <= (int)enBase.SelectedItem; ii++)
                {
                    // Every date is offset from 1 January of its year, so monthly entries fall on
                    // the first of each month, and counter_01 fills the array in year-then-day
                    // order.
                    DateTime dateVal = new DateTime(ii, 1, 1);
                    for (int jj = 0; jj < days_in_year; jj++)
                    {
                        if (chkMonthly.IsChecked.Value) date_list[counter_01] = dateVal.AddMonths(jj);
                        else date_list[counter_01] = dateVal.AddDays(jj);
                        counter_01++;
                    }
                }

                var dates2 = date_list;
                decimal[] mcal2;
                // Observed values come from variables.Humid, not HumidOut. They are aggregated to
                // months when monthly is checked and flattened into one decimal array otherwise.
                if (chkMonthly.IsChecked.Value) mcal2 = functions.day2month_Dt_jagged(variables.Humid, true);
                else mcal2 = functions.To1DimJag<double>(variables.Humid);

                var xList1 = new List<DateTime>();
                var yList1 = new List<double>();

                // The loop runs over the date count, so mcal2 must hold at least that many values
                // in the same year-then-day order, or the indexing throws.
                for (int ii = 0; ii < dates2.Count(); ii++)
                {
                    xList1.Add(dates2[ii]);                    
                    yList1.Add(Convert.ToDouble(mcal2[ii]));
                }

                verax2.Content = "Humidity";

                EnumerableDataSource<DateTime> dds4 = new EnumerableDataSource<DateTime>(xList1);
                // Each date is mapped to the chart's numeric x axis through Date2, and the y
                // values pass through unchanged. The composite source pairs the two lists point by
                // point.
                dds4.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds5 = new EnumerableDataSource<double>(yList1);
                dds5.SetYMapping(k => k);
                var compds = new CompositeDataSource(dds4, dds5);
                lineObs = new LineGraph(compds);
                // A thin red pen marks the observed series, and its name and description "Obs"
                // label it on the chart.
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                // The previous future line is dropped for the same reason as the observed line, so
                // only one Future series is shown.
                if (this.lineFut != null)
                {
                    this.chartPlot2.Children.Remove(this.lineFut);
                }

                //Plot climate data(observed & future)
                int days_in_year2 = 365;
                if (chkMonthly.IsChecked.Value) days_in_year2 = 12;

                // The future axis uses stFut and enFut. Year ii's block starts at (ii - stFut) *
                // days_in_year2; with stFut 2050 in monthly mode, 2052 starts at index 2 * 12 =
                // 24.
                DateTime[] date_list2 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * days_in_year2];
                for (int ii = (int)stFut.SelectedItem; ii <= (int)enFut.SelectedItem; ii++)
                {
                    // Only the first slot of each block is set directly to 1 January. The slots
                    // after it are chained from the entry before them.
                    date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2] = new DateTime(ii, 1, 1);
                    for (int jj = 1; jj < days_in_year2; jj++)
                    {
                        // Each entry adds one month or one day to the previous slot in the same
                        // block, which gives the same dates as offsetting from 1 January as the
                        // observed list does.
                        if (chkMonthly.IsChecked.Value) date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddMonths(1);
                        else date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddDays(1);
                    }
                }

                var dates3 = date_list2;
                decimal[] mcal3;
                // Future values come from HumidOut and go through day2month_daily or To1Dim, not
                // the jagged variants used for the observed data.
                if (chkMonthly.IsChecked.Value) mcal3 = functions.day2month_daily(variables.HumidOut, true);
                else mcal3 = functions.To1Dim<double>(variables.HumidOut);

                var xList11 = new List<DateTime>();
                var yList11 = new List<double>();

                // mcal3 must be at least as long as dates3, which is set by the future year range.
                for (int ii = 0; ii < dates3.Count(); ii++)
                {
                    xList11.Add(dates3[ii]);                    
                    yList11.Add(Convert.ToDouble(mcal3[ii]));
                }

                verax2.Content = "Humidity";

                EnumerableDataSource<DateTime> dds44 = new EnumerableDataSource<DateTime>(xList11);
                dds44.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds55 = new EnumerableDataSource<double>(yList11);
                dds55.SetYMapping(k => k);
                var compds2 = new CompositeDataSource(dds44, dds55);
                lineFut = new LineGraph(compds2);
                // A black pen and the name "Future" distinguish this series from the red observed
                // line.
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Future");
                chartPlot2.Children.Add(lineFut);              
            }
        }

        /// <summary>
        /// Follows the same steps as the humidity handler, using Wspd for observed values, WspdOut
        /// for future values and the label WSPD; it does nothing while WspdOut is null.
        /// </summary>
        private void rdWspdplot_Checked(object sender, RoutedEventArgs e)
        {            
            if (variables.WspdOut != null)
            {
                if (this.lineObs != null)
                {
                    this.chartPlot2.Children.Remove(this.lineObs);
                }

                //Plot climate data(observed & future)
                int counter_01 = 0;
                int days_in_year = 365;
                // As in the humidity handler, 12 monthly or 365 daily points are used per year,
                // whether or not the year is a leap year.
                if (chkMonthly.IsChecked.Value) days_in_year = 12;

                // Base array size is (enBase - stBase + 1) times points per year; it must not
                // exceed the length of the converted Wspd array.
                DateTime[] date_list = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * days_in_year];
                for (int ii = (int)stBase.SelectedItem; ii <= (int)enBase.SelectedItem; ii++)
                {
                    DateTime dateVal = new DateTime(ii, 1, 1);
                    for (int jj = 0; jj < days_in_year; jj++)
                    {
                        if (chkMonthly.IsChecked.Value) date_list[counter_01] = dateVal.AddMonths(jj);
                        else date_list[counter_01] = dateVal.AddDays(jj);
                        counter_01++;
                    }
                }

                var dates2 = date_list;
                decimal[] mcal2;
                // Observed wind values are aggregated monthly or flattened in the same order the
                // dates were generated.
                if (chkMonthly.IsChecked.Value) mcal2 = functions.day2month_Dt_jagged(variables.Wspd, true);
                else mcal2 = functions.To1DimJag<double>(variables.Wspd);

                var xList1 = new List<DateTime>();
                var yList1 = new List<double>();

                for (int ii = 0; ii < dates2.Count(); ii++)
                {
                    xList1.Add(dates2[ii]);                    
                    yList1.Add(Convert.ToDouble(mcal2[ii]));
                }

                verax2.Content = "WSPD";

                EnumerableDataSource<DateTime> dds4 = new EnumerableDataSource<DateTime>(xList1);
                dds4.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds5 = new EnumerableDataSource<double>(yList1);
                dds5.SetYMapping(k => k);
                var compds = new CompositeDataSource(dds4, dds5);
                lineObs = new LineGraph(compds);
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                if (this.lineFut != null)
                {
                    this.chartPlot2.Children.Remove(this.lineFut);
                }

                //Plot climate data(observed & future)
                int days_in_year2 = 365;
                if (chkMonthly.IsChecked.Value) days_in_year2 = 12;

                // The future dates are built block by block for stFut to enFut, each block
                // starting on 1 January.
                DateTime[] date_list2 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * days_in_year2];
                for (int ii = (int)stFut.SelectedItem; ii <= (int)enFut.SelectedItem; ii++)
                {
                    date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2] = new DateTime(ii, 1, 1);
                    for (int jj = 1; jj < days_in_year2; jj++)
                    {
                        if (chkMonthly.IsChecked.Value) date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddMonths(1);
                        else date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddDays(1);
                    }
                }

                var dates3 = date_list2;
                decimal[] mcal3;
                // WspdOut supplies the future values through the non-jagged conversions.
                if (chkMonthly.IsChecked.Value) mcal3 = functions.day2month_daily(variables.WspdOut, true);
                else mcal3 = functions.To1Dim<double>(variables.WspdOut);

                var xList11 = new List<DateTime>();
                var yList11 = new List<double>();

                for (int ii = 0; ii < dates3.Count(); ii++)
                {
                    xList11.Add(dates3[ii]);                    
                    yList11.Add(Convert.ToDouble(mcal3[ii]));
                }

                verax2.Content = "WSPD";

                EnumerableDataSource<DateTime> dds44 = new EnumerableDataSource<DateTime>(xList11);
                dds44.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds55 = new EnumerableDataSource<double>(yList11);
                dds55.SetYMapping(k => k);
                var compds2 = new CompositeDataSource(dds44, dds55);
                lineFut = new LineGraph(compds2);
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Future");
                // After this the chart holds one new Obs line and one new Future line for wind
                // speed.
                chartPlot2.Children.Add(lineFut);
            }
        }

        /// <summary>
        /// Same steps again for ETo: observed values from ETo, future values from EToOut, y-axis
        /// label ETo.
        /// </summary>
        private void rdEtoplot_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.EToOut != null)
            {
                if (this.lineObs != null)
                {
                    this.chartPlot2.Children.Remove(this.lineObs);
                }

                //Plot climate data(observed & future)
                int counter_01 = 0;
                int days_in_year = 365;
                if (chkMonthly.IsChecked.Value) days_in_year = 12;

                // With stBase equal to enBase the array holds a single year of 365 or 12 dates.
                DateTime[] date_list = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * days_in_year];
                for (int ii = (int)stBase.SelectedItem; ii <= (int)enBase.SelectedItem; ii++)
                {
                    DateTime dateVal = new DateTime(ii, 1, 1);
                    for (int jj = 0; jj < days_in_year; jj++)
                    {
                        if (chkMonthly.IsChecked.Value) date_list[counter_01] = dateVal.AddMonths(jj);
                        else date_list[counter_01] = dateVal.AddDays(jj);
                        counter_01++;
                    }
                }

                var dates2 = date_list;
                decimal[] mcal2;
                // Observed ETo values go through the jagged conversions used for every observed
                // series here.
                if (chkMonthly.IsChecked.Value) mcal2 = functions.day2month_Dt_jagged(variables.ETo, true);
                else mcal2 = functions.To1DimJag<double>(variables.ETo);

                var xList1 = new List<DateTime>();
                var yList1 = new List<double>();

                for (int ii = 0; ii < dates2.Count(); ii++)
                {
                    xList1.Add(dates2[ii]);                    
                    yList1.Add(Convert.ToDouble(mcal2[ii]));
                }

                verax2.Content = "ETo";

                EnumerableDataSource<DateTime> dds4 = new EnumerableDataSource<DateTime>(xList1);
                dds4.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds5 = new EnumerableDataSource<double>(yList1);
                dds5.SetYMapping(k => k);
                var compds = new CompositeDataSource(dds4, dds5);
                lineObs = new LineGraph(compds);
                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                if (this.lineFut != null)
                {
                    this.chartPlot2.Children.Remove(this.lineFut);
                }

                //Plot climate data(observed & future)
                int days_in_year2 = 365;
                if (chkMonthly.IsChecked.Value) days_in_year2 = 12;

                // A future range of 2050 to 2051 in daily mode gives (2051 - 2050 + 1) * 365 = 730
                // dates.
                DateTime[] date_list2 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * days_in_year2];
                for (int ii = (int)stFut.SelectedItem; ii <= (int)enFut.SelectedItem; ii++)
                {
                    date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2] = new DateTime(ii, 1, 1);
                    for (int jj = 1; jj < days_in_year2; jj++)
                    {
                        if (chkMonthly.IsChecked.Value) date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddMonths(1);
                        else date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj] = date_list2[(ii - (int)stFut.SelectedItem) * days_in_year2 + jj - 1].AddDays(1);
                    }
                }

                var dates3 = date_list2;
                decimal[] mcal3;
                // EToOut supplies the future ETo values and must be at least as long as
                // date_list2.
                if (chkMonthly.IsChecked.Value) mcal3 = functions.day2month_daily(variables.EToOut, true);
                else mcal3 = functions.To1Dim<double>(variables.EToOut);

                var xList11 = new List<DateTime>();
                var yList11 = new List<double>();

                for (int ii = 0; ii < dates3.Count(); ii++)
                {
                    xList11.Add(dates3[ii]);                    
                    yList11.Add(Convert.ToDouble(mcal3[ii]));
                }

                verax2.Content = "ETo";

                EnumerableDataSource<DateTime> dds44 = new EnumerableDataSource<DateTime>(xList11);
                dds44.SetXMapping(t1 => this.Date2.ConvertToDouble(t1));
                EnumerableDataSource<double> dds55 = new EnumerableDataSource<double>(yList11);
                dds55.SetYMapping(k => k);
                var compds2 = new CompositeDataSource(dds44, dds55);
                lineFut = new LineGraph(compds2);
                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("Future");
                chartPlot2.Children.Add(lineFut);
            }
        }

        /// <summary>
        /// Clears all seven plot radio buttons when monthly mode is turned on. A RadioButton raises
        /// Checked only when it changes to checked, so the next selection runs its handler again
        /// and redraws with the new points per year.
        /// </summary>
        private void chkMonthly_Checked(object sender, RoutedEventArgs e)
        {
            rdTmaxplot.IsChecked = false;
            rdTminplot.IsChecked = false;
            rdRainplot.IsChecked = false;
            rdSradplot.IsChecked = false;
            rdHumidplot.IsChecked = false;
            rdWspdplot.IsChecked = false;
            rdEtoplot.IsChecked = false;
        }

        /// <summary>
        /// Mirrors the Checked handler so that switching back to daily also forces a fresh
        /// selection before redrawing.
        /// </summary>
        private void chkMonthly_Unchecked(object sender, RoutedEventArgs e)
        {
            rdTmaxplot.IsChecked = false;
            rdTminplot.IsChecked = false;
            rdRainplot.IsChecked = false;
            rdSradplot.IsChecked = false;
            rdHumidplot.IsChecked = false;
            rdWspdplot.IsChecked = false;
            rdEtoplot.IsChecked = false;
        }

        /// <summary>
        /// Exports chartPlot2 through functions.export_d3_to_Pic.
        /// </summary>
        private void save2pic_Click(object sender, RoutedEventArgs e)
        {
            // The export runs only when the chart has more than 12 children; otherwise the click
            // does nothing.
            if (chartPlot2.Children.Count > 12) functions.export_d3_to_Pic(chartPlot2);
        }

        /// <summary>
        /// Computes the root mean square of the differences between the two series for the selected
        /// variable and shows it, rounded to two places, in inexKNN.
        /// </summary>
        private void rmseknn_Click(object sender, RoutedEventArgs e)
        {
            // Both arrays start null. They are set only when a radio button is checked and that
            // variable's output exists.
            decimal[] basevals = null;
            decimal[] fillvals = null;

            if (rdTminIndex.IsChecked.Value)
            {
                if (variables.TminOut != null)
                {                    
                    // getDataForIndex receives a key string and the chkMonthlyIndex flag. Item1 is
                    // used as the base values and Item2 as the filled values.
                    var tup = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);                  
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            // Each block is a separate if, so if several buttons were checked the last matching
            // block's arrays would be used.
            if (rdTmaxIndex.IsChecked.Value)
            {
                if (variables.TmaxOut != null)
                {
                    var tup = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {                   
                    var tup = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var tup = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var tup = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var tup = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var tup = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    basevals = tup.Item1;
                    fillvals = tup.Item2;
                }
            }

            // If no button is checked, or the chosen output is still null, both arrays stay null
            // and the text box keeps its previous content.
            if (basevals != null & fillvals != null)
            {
                // Zip pairs the arrays by position and stops at the shorter one; each difference
                // is filled minus base, converted from decimal to double.
                var diffs = fillvals.Zip(basevals, (v, t) => Convert.ToDouble(v - t)).ToArray();                
                // RootMeanSquare takes the square root of the mean of the squares. For diffs 1, -1
                // and 2 the squares 1, 1 and 4 average to 2, and the printed value is 1.41.
                double printVal = Math.Round(Statistics.RootMeanSquare(diffs), 2);
                this.inexKNN.Text = "RMSE: " + printVal;                
            }          
        }
    }
}
