/*
 * Shows a chosen span of years of the KNN-generated ETo series on the Compare page and scores it
 * against the user series in variables.urVariable. Checking the ETo radio button copies the chosen
 * rows of variables.EToOut, shows them in a grid as daily or monthly values, and plots them
 * against calendar dates. The rdEtoCom_Checked handler and the monthly-index checkbox handler
 * write the fields compareKNN_Vari_Day and compareKNN_Vari_Month. The index buttons read those
 * fields, so the radio button must be checked first. The rest switches between the help PDF, help
 * movie and about panels, drives the movie player and exports the chart.
 */
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace KNN_WG
{
    public partial class MainWindow : Window
    {
        // #### Page Compare #####
        private void rdEtoCom_Checked(object sender, RoutedEventArgs e)
        {
            // The grid is emptied before the new table is bound, so columns from the previous view
            // are not relabelled below.
            dgOutCom.ItemsSource = null;

            // There is one row per selected year and every column of EToOut. For example, indices
            // 2 to 4 give 3 rows, and source row i goes to row i - 2. An end index below the start
            // index gives a negative size, and array creation then throws.
            double[,] compareKNN_Vari = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1,
                variables.EToOut.GetLength(1)];

            for (int i = stCompare.SelectedIndex; i <= enCompare.SelectedIndex; i++)
                for (int y = 0; y < variables.EToOut.GetLength(1); y++)
                    compareKNN_Vari[i - stCompare.SelectedIndex, y] = variables.EToOut[i, y];

            // This slice is stored so chkMonthlyIndexComp_Checked can rebuild the monthly series
            // later without this handler.
            variables.knnCompVar = compareKNN_Vari;

            // numDate is the number of chart points per year: 365 daily or 12 monthly.
            int numDate = 365;
            //convert it to month if checked
            if (chkMonthCom.IsChecked.Value)
            {
                numDate = 12;
                // The monthly series is cached for the index buttons, which use it when
                // chkMonthlyIndexComp is checked.
                compareKNN_Vari_Month = functions.day2month_daily(compareKNN_Vari);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                // The header is set by index right after binding, so this relies on the grid
                // having created its columns when ItemsSource is assigned.
                dgOutCom.Columns[0].Header = "ETo";
            }
            else
            {
                numDate = 365;
                // This is the same array, not a copy. It is the only place compareKNN_Vari_Day is
                // set, so daily indexes need this branch to have run.
                compareKNN_Vari_Day = compareKNN_Vari;
                // The header loop below always labels 365 columns, so EToOut must have at least
                // 365 columns or Columns[y] fails.
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                for (int y = 0; y < 365; y++)
                    dgOutCom.Columns[y].Header = "Day" + (y + 1);
            }

            // The array holds one date per value for each selected year. For example, with 2020 to
            // 2022 in monthly view it holds 3 * 12 = 36 dates.
            DateTime[] KNN_dates = new DateTime[((int)enCompare.SelectedItem - (int)stCompare.SelectedItem + 1) * numDate];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                // Each year's block starts at 1 January. The loop then steps one month or one day
                // from the previous entry. In monthly view, March 2021 lands at (2021 - 2020) * 12
                // + 2 = 14.
                KNN_dates[((int)i - (int)stCompare.SelectedItem) * numDate] = new DateTime(i, 1, 1);
                for (int y = 1; y < numDate; y++)
                    if (chkMonthCom.IsChecked.Value)
                        KNN_dates[((int)i - (int)stCompare.SelectedItem) * numDate + y] = KNN_dates[((int)i - (int)stCompare.SelectedItem) * numDate + y - 1].AddMonths(1);
                    else
                        KNN_dates[((int)i - (int)stCompare.SelectedItem) * numDate + y] = KNN_dates[((int)i - (int)stCompare.SelectedItem) * numDate + y - 1].AddDays(1);
            }

            // This is the flattened series for the chart. The loop below reads one value for every
            // date, so it must have at least KNN_dates.Length entries.
            decimal[] KNN_Data;

            //convert it to month if checked
            if (chkMonthCom.IsChecked.Value)
                KNN_Data = functions.day2month_daily(compareKNN_Vari);
            else
                KNN_Data = functions.To1Dim(compareKNN_Vari);

            List<DateTime> xKnnCom = new List<DateTime>();
            List<double> yKnnCom = new List<double>();

            for (int i = 0; i < KNN_dates.Length; i++)
            {
                xKnnCom.Add(KNN_dates[i]);
                yKnnCom.Add(Convert.ToDouble(KNN_Data[i]));
            }

            verax2Comp.Content = "ETo";
            var xa = new EnumerableDataSource<DateTime>(xKnnCom);
            // X values pass through the Date2Comp axis conversion, so points line up with that
            // date axis. Y values are plotted unchanged.
            xa.SetXMapping(t1 => Date2Comp.ConvertToDouble(t1));
            var ya = new EnumerableDataSource<double>(yKnnCom);
            ya.SetYMapping(k => k);
            // The composite source pairs the date and ETo lists by position.
            var CUA = new CompositeDataSource(xa, ya);

            // The graph is kept in compETo so the Unchecked handler can take it off the chart.
            compETo = new Microsoft.Research.DynamicDataDisplay.LineGraph(CUA);
            compETo.LinePen = new System.Windows.Media.Pen
                (System.Windows.Media.Brushes.Black, 0.5);
            compETo.Name = "KNN";
            compETo.Description = new Microsoft.Research.DynamicDataDisplay.PenDescription("KNN");

            chartPlot2C.Children.Add(compETo);
        }

        private void rdEtoCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // The user-series graph is also removed and set to null, if there is one, so both
            // lines leave the chart together.
            chartPlot2C.Children.Remove(compETo);
            if (compUrVar != null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                compUrVar = null;
            }
        }

        //#### INDEXES ####
        //RMSE
        private void rmseComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            // Monthly scores use the cached monthly KNN series and aggregate the user series to
            // months. Daily scores flatten both series.
            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                // compareKNN_Vari_Day is only filled when the ETo radio button was checked in
                // daily view.
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            //substraction of two arrays
            double[] resaultSubsInd = Ur_Data.Zip(KNN_Data, (v, t) => Convert.ToDouble(v - t)).ToArray();
            // Zip stops at the shorter series, so any extra values are ignored. For example,
            // differences 1, -1 and 2 give sqrt((1 + 1 + 4) / 3) = 1.41.
            double RMSE = Math.Round(MathNet.Numerics.Statistics.Statistics.RootMeanSquare(resaultSubsInd), 2);

            inexComp.Text = "RMSE: " + RMSE.ToString();
        }

        //Pearson correlation coefficient
        private void pearComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            // This uses the same monthly or daily choice as the RMSE button.
            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            double[] Ur = Ur_Data.Select(v => Convert.ToDouble(v)).ToArray();
            double[] knn = KNN_Data.Select(v => Convert.ToDouble(v)).ToArray();

            // The user series is passed first. Pearson's r is symmetric, so the order does not
            // change the value.
            double pear = Math.Round(MathNet.Numerics.Statistics.Correlation.Pearson(Ur, knn), 2);
            inexComp.Text = "Pearson: " + pear.ToString();
        }

        //spearman correlation coefficient
        private void spearComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            double[] Ur = Ur_Data.Select(v => Convert.ToDouble(v)).ToArray();
            double[] knn = KNN_Data.Select(v => Convert.ToDouble(v)).ToArray();
            // Spearman correlates the ranks of the values, so it measures monotonic agreement
            // rather than linear agreement.
            double spear = Math.Round(MathNet.Numerics.Statistics.Correlation.Spearman(Ur, knn), 2);
            inexComp.Text = "Spearman: " + spear.ToString();
        }

        //Mean Bias Error
        private void mbeComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            // Signed differences are averaged, so the sign shows the bias. Empty input makes
            // Average throw InvalidOperationException.
            decimal MBE = Math.Round(Ur_Data.Zip(KNN_Data, (v, t) => v - t).ToArray().Average(), 2);

            // Differences are user minus KNN. For example, 0.5, -0.2 and 0.3 give 0.2, meaning the
            // user series is above the KNN series on average.
            inexComp.Text = "MBE: " + MBE.ToString();
        }

        //Nash-Sutcliffe
        private void nseComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            // The user series is the first argument and the KNN series the second. The result is
            // rounded to two places like the other indexes.
            double nse = Math.Round(functions.nash_sutclif(Ur_Data, KNN_Data), 2);
            inexComp.Text = "Nash-Sutcliffe: " + nse.ToString();
        }

        private void dComp_Click(object sender, RoutedEventArgs e)
        {
            decimal[] KNN_Data = null;
            decimal[] Ur_Data = null;

            if (chkMonthlyIndexComp.IsChecked.Value)
            {
                KNN_Data = compareKNN_Vari_Month;
                Ur_Data = functions.day2month_Dt_jagged(variables.urVariable);
            }
            else
            {
                KNN_Data = functions.To1Dim(compareKNN_Vari_Day);
                Ur_Data = functions.To1DimJag(variables.urVariable);
            }

            // The agreement index d is computed by functions.d_coeef with the same argument order
            // as Nash-Sutcliffe.
            double d = Math.Round(functions.d_coeef(Ur_Data, KNN_Data), 2);
            inexComp.Text = "d: " + d.ToString();
        }

        private void dgOutCom_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            if (chkMonthCom.IsChecked.Value)
            {
                // In monthly view each row is one month. The year label is the row index divided
                // by 12 plus stFut, so with stFut 2030, row 13 shows 2031. Rows past the stFut to
                // enFut span get no header.
                if (e.Row.GetIndex() < 12 * (variables.enFut - variables.stFut + 1))
                {
                    int CurRow = e.Row.GetIndex();
                    e.Row.Header = CurRow / 12 + variables.stFut;
                }
            }
            else
            {
                // In daily view each row is a whole year, so the row index is added directly to
                // stFut.
                if (e.Row.GetIndex() < (variables.enFut - variables.stFut + 1))
                    e.Row.Header = e.Row.GetIndex() + variables.stFut;
            }
        }

        private void Help_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // The movie is stopped before the panels switch, so it does not keep playing behind
            // the help page.
            Media.Stop();
            mediaGrid.Visibility = System.Windows.Visibility.Hidden;
            aboutusGrid.Visibility = System.Windows.Visibility.Hidden;
            contentGrid.Visibility = System.Windows.Visibility.Visible;

            // The browser from an earlier click is disposed, so contentGrid holds one help page.
            foreach (WebBrowser old in contentGrid.Children.OfType<WebBrowser>())
                old.Dispose();
            contentGrid.Children.Clear();
            WebBrowser helppage = new WebBrowser();
            contentGrid.Children.Add(helppage);
            // The PDF path is resolved against the process working directory, not the executable's
            // folder.
            helppage.Navigate(Environment.CurrentDirectory + @"\HelpContent.pdf");
            helppage.Opacity = 200;
        }

        private void HelpMovie_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            contentGrid.Visibility = System.Windows.Visibility.Hidden;
            aboutusGrid.Visibility = System.Windows.Visibility.Hidden;
            mediaGrid.Visibility = System.Windows.Visibility.Visible;

            Uri newuri = new Uri(Environment.CurrentDirectory + @"\HelpMovie.mp4");
            // Stop right after setting the source keeps the movie at its start until the play
            // button is pressed.
            Media.Source = newuri;
            Media.Stop();
        }

        private void AboutUs_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Media.Stop();
            contentGrid.Visibility = System.Windows.Visibility.Hidden;
            mediaGrid.Visibility = System.Windows.Visibility.Hidden;
            aboutusGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void play_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Media.Play();
        }

        private void pause_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Media.Pause();
        }

        private void stop_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Media.Stop();
        }

        private void mute_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Media.IsMuted = !Media.IsMuted;
        }

        private void VolumeSlider_ValueChanged_1(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            Media.Volume = VolumeSlider.Value * 100;
        }

        private void positionSlider_ValueChanged_1(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is scaled by 180 seconds. For example, a value of 0.5 seeks to 90
            // seconds.
            Media.Position = TimeSpan.FromSeconds(positionSlider.Value * 180);
        }

        private void save2pic1_Click(object sender, RoutedEventArgs e)
        {
            // With 12 or fewer chart children, nothing is exported.
            if (chartPlot2C.Children.Count > 12)
                functions.export_d3_to_Pic(chartPlot2C);
        }

        private void chkMonthlyIndexComp_Checked(object sender, RoutedEventArgs e)
        {
            // The field is cleared first, so if the conversion throws it stays null rather than
            // holding an older slice.
            compareKNN_Vari_Month = null;
            // Rebuilds the monthly series from the slice of the variable last chosen, which every
            // compare handler keeps in knnCompVar in daily and monthly view alike. This needs one
            // of them to have run first.
            compareKNN_Vari_Month = functions.day2month_daily(variables.knnCompVar);
        }
    }
}
