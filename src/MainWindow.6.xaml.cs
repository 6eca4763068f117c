/*
 * Handles the comparison view's variable choices: checking one of the five variable options (Tmax,
 * rain, Srad, humidity, wind speed) copies the selected span of rows from that variable's KNN
 * output array, shows it in the dgOutCom grid as daily columns or monthly values, and draws it on
 * chartPlot2C as a thin black line labelled "KNN". The chkMonthCom box picks the mode, and the
 * same mode sets both the grid layout and the chart's date axis. Each Checked handler keeps its
 * graph in its own field so the matching Unchecked handler can remove it. The Unchecked handler
 * also removes any compUrVar series. The copied block is stored in variables.knnCompVar and in
 * compareKNN_Vari_Day or compareKNN_Vari_Month, and the last variable checked overwrites them.
 */
using Accord.Statistics;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Resources;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        #region comparision

        private void rdTmaxCom_Checked(object sender, RoutedEventArgs e)
        {
            // Unbinding first drops the previous table, so the daily and monthly layouts, which
            // have different columns, never mix when the new table is bound below.
            dgOutCom.ItemsSource = null;
            // One row for each entry between the start and end selections, and one column for each
            // column of TmaxOut. For example, start index 2 and end index 4 give 3 rows. If the
            // end index is before the start, the length is negative and the allocation throws.
            double[,] datavis = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.TmaxOut.GetLength(1)];
            // Row j of TmaxOut lands in row j minus the start index. The combo box indices must
            // therefore line up with the rows of TmaxOut.
            for (int j = stCompare.SelectedIndex; j <= enCompare.SelectedIndex; j++)
            {
                for (int i = 0; i < variables.TmaxOut.GetLength(1); i++)
                    datavis[j - stCompare.SelectedIndex, i] = variables.TmaxOut[j, i];
            }
            // Shared with other code through variables, and replaced by whichever variable handler
            // ran last.
            variables.knnCompVar = datavis;
            // month is the number of points per year on the x axis: 12 for monthly means, 365 for
            // daily values. Date2 and the value series must agree on it.
            int month = 365;
            // IsChecked is a nullable bool, so Value throws if the box is ever left in the
            // indeterminate state.
            if (chkMonthCom.IsChecked.Value)
            {
                month = 12;
                // Monthly mode keeps only the monthly means, so compareKNN_Vari_Day keeps the array
                // from an earlier daily check.
                compareKNN_Vari_Month = functions.day2month_daily(datavis, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                // The monthly table is built from a one-dimensional array, so only its first
                // column needs a header.
                dgOutCom.Columns[0].Header = "Tmax";
            }
            else
            {
                month = 365;
                compareKNN_Vari_Day = datavis;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                // Gives the headers Day1 to Day365. The daily table must have at least 365
                // columns, or Columns[i] throws.
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }

            // The length comes from the selected year values, not the indices. Years 2000 to 2002
            // give 3 × 12 = 36 dates monthly or 3 × 365 = 1095 daily. The items must be int years
            // for the cast to work. They must also be consecutive, so that this count matches the
            // number of rows in datavis.
            DateTime[] Date2 = new DateTime[(((int)enCompare.SelectedItem - (int)stCompare.SelectedItem) + 1) * month];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                // Each year's block starts on 1 January, and every later entry is built from the
                // one before it.
                Date2[(i - (int)stCompare.SelectedItem) * month] = new DateTime(i, 1, 1);
                // Monthly mode steps through 1 January to 1 December. Daily mode takes 364 one-day
                // steps, so a leap year such as 2000 ends on 30 December and 31 December gets no
                // point.
                for (int j = 1; j < month; j++)
                {
                    if (chkMonthCom.IsChecked.Value)
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddMonths(1);
                    else
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddDays(1);
                }
            }

            // Recomputes the same monthly conversion used for the grid, or flattens datavis with
            // To1Dim in daily mode.
            decimal[] Tcom;
            if (chkMonthCom.IsChecked.Value)
                Tcom = functions.day2month_daily(datavis, false);
            else
                Tcom = functions.To1Dim(datavis);

            List<DateTime> xDate1 = new List<DateTime>();
            List<double> yTmaxCom = new List<double>();
            // The loop runs over Date2, so Tcom must hold at least Date2.Length values. Extra
            // values are not plotted, and too few throw an index error.
            for (int i = 0; i < Date2.Length; i++)
            {
                xDate1.Add(Date2[i]);
                // The chart data source takes doubles, so each decimal value is converted here.
                yTmaxCom.Add(Convert.ToDouble(Tcom[i]));
            }
            // The label names the variable now on the chart.
            verax2Comp.Content = "Tmax";
            var x1 = new EnumerableDataSource<DateTime>(xDate1);
            // Converting dates through the Date2Comp axis places the points where that axis draws
            // its date ticks.
            x1.SetXMapping(t1 => this.Date2Comp.ConvertToDouble(t1));
            EnumerableDataSource<double> y1 = new EnumerableDataSource<double>(yTmaxCom);
            // Values are plotted as they are; the y axis needs no mapping.
            y1.SetYMapping(k => k);
            CompositeDataSource compositeComp = new CompositeDataSource(x1, y1);
            // Kept in compTmax so rdTmaxCom_Unchecked can remove this same graph instance.
            compTmax = new LineGraph(compositeComp);
            // A black pen 0.5 wide. The name and PenDescription give the line its "KNN" legend
            // entry.
            compTmax.LinePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.5);
            compTmax.Name = "KNN";
            compTmax.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compTmax);
        }

        private void rdTmaxCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Takes off the Tmax line that rdTmaxCom_Checked added.
            chartPlot2C.Children.Remove(compTmax);
            // compUrVar is a second series drawn on the same chart. It is removed with the KNN
            // line and set to null, so this check holds the next time any variable is unchecked.
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }

        /// <summary>
        /// Same steps as the Tmax handler, for the rain series.
        /// </summary>
        private void rdRainCom_Checked(object sender, RoutedEventArgs e)
        {
            dgOutCom.ItemsSource = null;
            // Same copy as for Tmax, but the column count and values come from RainOut. The start
            // and end rules are the same.
            double[,] datavis = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.RainOut.GetLength(1)];
            for (int j = stCompare.SelectedIndex; j <= enCompare.SelectedIndex; j++)
            {
                for (int i = 0; i < variables.RainOut.GetLength(1); i++)
                    datavis[j - stCompare.SelectedIndex, i] = variables.RainOut[j, i];
            }

            // Overwrites whatever block the previous variable handler stored.
            variables.knnCompVar = datavis;
            int month = 365;
            if (chkMonthCom.IsChecked.Value)
            {
                month = 12;
                compareKNN_Vari_Month = functions.day2month_daily(datavis, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                // The monthly grid column is labelled "Rain".
                dgOutCom.Columns[0].Header = "Rain";
            }
            else
            {
                month = 365;
                compareKNN_Vari_Day = datavis;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }

            // Same date construction as for Tmax. The selected items must be consecutive int
            // years.
            DateTime[] Date2 = new DateTime[(((int)enCompare.SelectedItem - (int)stCompare.SelectedItem) + 1) * month];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                Date2[(i - (int)stCompare.SelectedItem) * month] = new DateTime(i, 1, 1);
                for (int j = 1; j < month; j++)
                {
                    if (chkMonthCom.IsChecked.Value)
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddMonths(1);
                    else
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddDays(1);
                }
            }
            // Rcom must have at least one value for each date in Date2.
            decimal[] Rcom;
            if (chkMonthCom.IsChecked.Value)
                Rcom = functions.day2month_daily(datavis, false);
            else
                Rcom = functions.To1Dim(datavis);



            List<DateTime> xDate1 = new List<DateTime>();
            List<double> yRcom = new List<double>();
            for (int i = 0; i < Date2.Length; i++)
            {
                xDate1.Add(Date2[i]);
                yRcom.Add(Convert.ToDouble(Rcom[i]));
            }
            // The label changes to "Rain" along with the plotted series.
            verax2Comp.Content = "Rain";
            var x1 = new EnumerableDataSource<DateTime>(xDate1);
            x1.SetXMapping(t1 => this.Date2Comp.ConvertToDouble(t1));
            EnumerableDataSource<double> y1 = new EnumerableDataSource<double>(yRcom);
            y1.SetYMapping(k => k);
            CompositeDataSource compositeComp = new CompositeDataSource(x1, y1);
            // Stored in compRain for rdRainCom_Unchecked.
            compRain = new LineGraph(compositeComp);
            compRain.LinePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.5);
            compRain.Name = "KNN";
            compRain.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compRain);
        }

        private void rdRainCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removes the rain line, then any compUrVar series.
            chartPlot2C.Children.Remove(compRain);
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }

        /// <summary>
        /// Same pipeline as the Tmax handler, reading SradOut and labelling the grid column and the
        /// series "Srad". Its graph is kept in compSrad.
        /// </summary>
        private void rdSradCom_Checked(object sender, RoutedEventArgs e)
        {
            dgOutCom.ItemsSource = null;
            // Rows follow the start and end indices; columns follow the width of SradOut.
            double[,] datavis = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.SradOut.GetLength(1)];
            for (int j = stCompare.SelectedIndex; j <= enCompare.SelectedIndex; j++)
            {
                for (int i = 0; i < variables.SradOut.GetLength(1); i++)
                    datavis[j - stCompare.SelectedIndex, i] = variables.SradOut[j, i];
            }

            variables.knnCompVar = datavis;
            int month = 365;
            if (chkMonthCom.IsChecked.Value)
            {
                month = 12;
                // Monthly conversion with the same false flag used for the other variables.
                compareKNN_Vari_Month = functions.day2month_daily(datavis, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                dgOutCom.Columns[0].Header = "Srad";
            }
            else
            {
                month = 365;
                compareKNN_Vari_Day = datavis;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                // Daily mode again needs at least 365 columns in the converted table.
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }

            // With one year selected, this is 12 or 365 dates.
            DateTime[] Date2 = new DateTime[(((int)enCompare.SelectedItem - (int)stCompare.SelectedItem) + 1) * month];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                Date2[(i - (int)stCompare.SelectedItem) * month] = new DateTime(i, 1, 1);
                for (int j = 1; j < month; j++)
                {
                    if (chkMonthCom.IsChecked.Value)
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddMonths(1);
                    else
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddDays(1);
                }
            }

            // Chart values come from the same conversion as the grid.
            decimal[] Scom;
            if (chkMonthCom.IsChecked.Value)
                Scom = functions.day2month_daily(datavis, false);
            else
                Scom = functions.To1Dim(datavis);


            List<DateTime> xDate1 = new List<DateTime>();
            List<double> ySradCom = new List<double>();
            for (int i = 0; i < Date2.Length; i++)
            {
                xDate1.Add(Date2[i]);
                ySradCom.Add(Convert.ToDouble(Scom[i]));
            }
            verax2Comp.Content = "Srad";
            var x1 = new EnumerableDataSource<DateTime>(xDate1);
            x1.SetXMapping(t1 => this.Date2Comp.ConvertToDouble(t1));
            EnumerableDataSource<double> y1 = new EnumerableDataSource<double>(ySradCom);
            y1.SetYMapping(k => k);
            CompositeDataSource compositeComp = new CompositeDataSource(x1, y1);
            // Stored in compSrad so rdSradCom_Unchecked can find it.
            compSrad = new LineGraph(compositeComp);
            compSrad.LinePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.5);
            compSrad.Name = "KNN";
            compSrad.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compSrad);
        }

        private void rdSradCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removes the Srad line, then clears any compUrVar series.
            chartPlot2C.Children.Remove(compSrad);
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }

        /// <summary>
        /// Same steps as the Tmax handler, for the humidity series in HumidOut.
        /// </summary>
        private void rdHumidCom_Checked(object sender, RoutedEventArgs e)
        {
            dgOutCom.ItemsSource = null;
            // Same row copy as for the other variables, from HumidOut.
            double[,] datavis = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.HumidOut.GetLength(1)];
            for (int j = stCompare.SelectedIndex; j <= enCompare.SelectedIndex; j++)
            {
                for (int i = 0; i < variables.HumidOut.GetLength(1); i++)
                    datavis[j - stCompare.SelectedIndex, i] = variables.HumidOut[j, i];
            }

            variables.knnCompVar = datavis;
            int month = 365;
            if (chkMonthCom.IsChecked.Value)
            {
                month = 12;
                compareKNN_Vari_Month = functions.day2month_daily(datavis, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                // The monthly grid column is labelled "Humidity".
                dgOutCom.Columns[0].Header = "Humidity";
            }
            else
            {
                month = 365;
                compareKNN_Vari_Day = datavis;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }

            // The date count must equal the number of plotted values in Hcom.
            DateTime[] Date2 = new DateTime[(((int)enCompare.SelectedItem - (int)stCompare.SelectedItem) + 1) * month];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                Date2[(i - (int)stCompare.SelectedItem) * month] = new DateTime(i, 1, 1);
                for (int j = 1; j < month; j++)
                {
                    if (chkMonthCom.IsChecked.Value)
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddMonths(1);
                    else
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddDays(1);
                }
            }

            // Either the monthly conversion or the To1Dim flattening, matching the mode used for
            // Date2.
            decimal[] Hcom;
            if (chkMonthCom.IsChecked.Value)
                Hcom = functions.day2month_daily(datavis, false);
            else
                Hcom = functions.To1Dim(datavis);


            List<DateTime> xDate1 = new List<DateTime>();
            List<double> yHumidCom = new List<double>();
            for (int i = 0; i < Date2.Length; i++)
            {
                xDate1.Add(Date2[i]);
                yHumidCom.Add(Convert.ToDouble(Hcom[i]));
            }
            verax2Comp.Content = "Humidity";
            var x1 = new EnumerableDataSource<DateTime>(xDate1);
            x1.SetXMapping(t1 => this.Date2Comp.ConvertToDouble(t1));
            EnumerableDataSource<double> y1 = new EnumerableDataSource<double>(yHumidCom);
            y1.SetYMapping(k => k);
            CompositeDataSource compositeComp = new CompositeDataSource(x1, y1);
            // Stored in compHumid for rdHumidCom_Unchecked.
            compHumid = new LineGraph(compositeComp);
            compHumid.LinePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.5);
            compHumid.Name = "KNN";
            compHumid.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compHumid);
        }

        private void rdHumidCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removes the humidity line and any compUrVar series.
            chartPlot2C.Children.Remove(compHumid);
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }

        /// <summary>
        /// Same pipeline as the Tmax handler, reading WspdOut and labelling the grid column and the
        /// series "WSPD". Its graph is kept in compWspd.
        /// </summary>
        private void rdWspdCom_Checked(object sender, RoutedEventArgs e)
        {
            dgOutCom.ItemsSource = null;
            // Rows follow the selected index range; columns follow the width of WspdOut.
            double[,] datavis = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.WspdOut.GetLength(1)];
            for (int j = stCompare.SelectedIndex; j <= enCompare.SelectedIndex; j++)
            {
                for (int i = 0; i < variables.WspdOut.GetLength(1); i++)
                    datavis[j - stCompare.SelectedIndex, i] = variables.WspdOut[j, i];
            }

            variables.knnCompVar = datavis;
            int month = 365;
            if (chkMonthCom.IsChecked.Value)
            {
                month = 12;
                // Kept in compareKNN_Vari_Month and bound to the grid. compareKNN_Vari_Day keeps
                // its earlier contents.
                compareKNN_Vari_Month = functions.day2month_daily(datavis, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                dgOutCom.Columns[0].Header = "WSPD";
            }
            else
            {
                month = 365;
                // In daily mode, the copied block itself becomes compareKNN_Vari_Day.
                compareKNN_Vari_Day = datavis;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }

            // The dates come from the selected year values and must match the row count used for
            // datavis.
            DateTime[] Date2 = new DateTime[(((int)enCompare.SelectedItem - (int)stCompare.SelectedItem) + 1) * month];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                Date2[(i - (int)stCompare.SelectedItem) * month] = new DateTime(i, 1, 1);
                for (int j = 1; j < month; j++)
                {
                    if (chkMonthCom.IsChecked.Value)
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddMonths(1);
                    else
                        Date2[(i - (int)stCompare.SelectedItem) * month + j] = Date2[(i - (int)stCompare.SelectedItem) * month + j - 1].AddDays(1);
                }
            }

            // The chart series is built to line up one-to-one with Date2.
            decimal[] Wcom;
            if (chkMonthCom.IsChecked.Value)
                Wcom = functions.day2month_daily(datavis, false);
            else
                Wcom = functions.To1Dim(datavis);

            List<DateTime> xDate1 = new List<DateTime>();
            List<double> yWspdCom = new List<double>();
            for (int i = 0; i < Date2.Length; i++)
            {
                xDate1.Add(Date2[i]);
                yWspdCom.Add(Convert.ToDouble(Wcom[i]));
            }
            verax2Comp.Content = "WSPD";
            var x1 = new EnumerableDataSource<DateTime>(xDate1);
            x1.SetXMapping(t1 => this.Date2Comp.ConvertToDouble(t1));
            EnumerableDataSource<double> y1 = new EnumerableDataSource<double>(yWspdCom);
            y1.SetYMapping(k => k);
            CompositeDataSource compositeComp = new CompositeDataSource(x1, y1);
            // Stored in compWspd so rdWspdCom_Unchecked removes this same graph.
            compWspd = new LineGraph(compositeComp);
            compWspd.LinePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.5);
            compWspd.Name = "KNN";
            compWspd.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compWspd);
        }

        private void rdWspdCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removes the wind-speed line, then clears any compUrVar series and its field.
            chartPlot2C.Children.Remove(compWspd);
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }
        #endregion
    }
}
