/*
 * Converts imported text columns to numbers and dates, asking the user before repairing a bad
 * cell. It runs Calculater.knnGen over the checked weather variables and shows the output as a
 * table or a chart. generate_Click packs the checked observed arrays in a fixed variable order and
 * stores each result in the matching variables.*Out field. It also writes the year and calibration
 * indices into the shared variables class. The radio-button handlers and getDataForIndex read
 * those fields, so they have nothing to show, or use earlier indices, until a generation has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Globalization;
using MathNet.Numerics.LinearAlgebra;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xaml;
using OfficeOpenXml;
namespace KNN_WG
{
    public partial class MainWindow : Window
    {
        #region functions
        /// <summary>
        /// Returns the generated series first and the observed series second, both cut to the
        /// calibration window that generate_Click stores. The var code picks the variable. With chk
        /// set, both sides become monthly values through the day2month helpers; otherwise each is
        /// flattened into one long series.
        /// </summary>
        Tuple<decimal[], decimal[]> getDataForIndex(String var , bool chk)
        {
            decimal[] cal, obs;
            switch (var)
            {
                case "tm":
                    // Keeps the observed rows whose index lies from stCalibInBase to enCalibInBase
                    // inclusive, so 4 and 8 keep five rows. The generated rows are cut by
                    // trimArray with stCalibInFut and enCalibInFut.
                    var temp = variables.Tmin.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    var temp1 = trimArray<double>(variables.TminOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        // The two sides go through different helpers, with the _Dt_jagged and Jag
                        // forms used for the jagged observed rows.
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "tx":
                    temp = variables.Tmax.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.TmaxOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "rn":
                    temp = variables.Rain.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.RainOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "sr":
                    temp = variables.Srad.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.SradOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "hm":
                    temp = variables.Humid.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.HumidOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "ws":
                    temp = variables.Wspd.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.WspdOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                case "et":
                    temp = variables.ETo.Where((v, i) => i >= variables.stCalibInBase & i <= variables.enCalibInBase).ToArray();
                    temp1 = trimArray<double>(variables.EToOut, variables.stCalibInFut, variables.enCalibInFut);
                    if (chk)
                    {
                        obs = functions.day2month_Dt_jagged(temp, false);
                        cal = functions.day2month_daily(temp1, false);
                    }
                    else
                    {
                        obs = functions.To1DimJag<double>(temp);
                        cal = functions.To1Dim<double>(temp1);
                    }
                    break;
                // An unknown code leaves both arrays null, and the tuple hands the nulls back to
                // the caller.
                default:
                    cal = null;
                    obs = null;
                    break;
            }
            return new Tuple<decimal[], decimal[]>(cal, obs);
            
        }
        /// <summary>
        /// Turns a date code into a DateTime. For "yyyyddd", "2001032" gives year 2001 and day 32,
        /// so January 1 plus 31 days, which is February 1. Any other type string is used as an
        /// exact format for ParseExact under the current culture. A non-numeric or too-short input
        /// throws, and convArray_string catches that.
        /// </summary>
        DateTime inteToDateTime(String input, string type)
        {
            DateTime result;
            if (type == "yyyyddd")
            {
                int year = Convert.ToInt16(input.Substring(0, 4));
                int day = Convert.ToInt16(input.ToString().Substring(4, 3));
                result = new DateTime(year, 1, 1).AddDays(day - 1);
            }
            else if (type == "yyddd")
            {
                int year = Convert.ToInt16(input.Substring(0, 2));
                // The current culture's calendar widens a two-digit year to four digits, so its
                // two-digit-year setting decides the century.
                year = System.Globalization.CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(year);
                int day = Convert.ToInt16(input.ToString().Substring(2, 3));
                result = new DateTime(year, 1, 1).AddDays(day - 1);
            }
            else
            {
                DateTime dt = DateTime.ParseExact(input, type, null);
                result = dt;
            }

            return result;
        }
        /// <summary>
        /// Copies a jagged array into a rectangular one, sized by the row count and the first row's
        /// length. Every row must be at least that long or the copy throws. Extra entries in longer
        /// rows are dropped, and an empty outer array throws at inArr[0].
        /// </summary>
        double[,] jaggedTomulti(double[][] inArr)
        {
            double[,] arrOut = new double[inArr.Length, inArr[0].Length];
            for (int i = 0; i < inArr.Length; i++)
            {
                for (int j = 0; j < inArr[0].Length; j++)
                {
                    arrOut[i, j] = inArr[i][j];
                }
            }
            return arrOut;
        }
        #endregion

        /// <summary>
        /// Labels the first enFut - stFut + 1 rows with a year. With stFut 2020 and enFut 2022,
        /// rows 0, 1 and 2 get 2020, 2021 and 2022, and later rows keep their header.
        /// </summary>
        private void dg1_LoadingRow_1(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.GetIndex() < variables.enFut - variables.stFut + 1)
            {
                e.Row.Header = e.Row.GetIndex() + variables.stFut;
            }
        }
        /// <summary>
        /// Parses each cell to a double and grows the result one element at a time. With chk set,
        /// the first cell is skipped, as for a header row. For a bad cell the user is asked: yes
        /// stores a mean, while no drops the cell, which leaves the result shorter than the input.
        /// </summary>
        public double[] convArray_double(String[] s, String name, DateTime[] y, DataGrid dg, bool chk = false)
        {
            double[] c = new double[0];
            int i = 0;
            if (chk) i = 1;
            for (; i < s.Length; i++)
            {
                try
                {
                    double k = Convert.ToDouble(s[i]);
                    Array.Resize(ref c, c.Length + 1);
                    c[c.Length - 1] = k;
                }
                catch
                {
                    dialogExample d = new dialogExample();
                    // The reported row number is the loop index plus one.
                    d.lbl1.Content = String.Format("In column {0} at row number {1}" + Environment.NewLine + ", there is incorrect data", name, ((i + 1).ToString()));
                    d.title.Content = "Warning";
                    d.lbl2.Content = "Do you want that we correct this?";
                    d.title.Content = "Warning";
                    // Selecting and scrolling to the same index shows the offending row in the
                    // grid while the dialog is open.
                    dg.SelectedIndex = i;
                    dg.ScrollIntoView(dg.SelectedItem);
                    bool? result = d.ShowDialog();
                    if (result == true)
                    {

                        // The mean covers only the values already accepted. For example, after 2,
                        // 4 and then a bad cell, 3 is stored; a bad first cell gets 0.
                        double mean = c.DefaultIfEmpty().Average();
                        Array.Resize(ref c, c.Length + 1);
                        c[c.Length - 1] = mean;
                    }
                    else
                    {
                    }

                }
            }
            return c;
        }
        /// <summary>
        /// Follows the same loop as convArray_double but builds dates through inteToDateTime in the
        /// given format. Yes inserts a repaired date, and no drops the cell, which shortens the
        /// array.
        /// </summary>
        public DateTime[] convArray_string(String[] s, String name, String type, DataGrid dg, bool chk = false)
        {
            DateTime[] c = new DateTime[0];
            int i = 0;
            if (chk) i = 1;
            for (; i < s.Length; i++)
            {
                try
                {
                    DateTime k = inteToDateTime((s[i]), type);
                    Array.Resize(ref c, c.Length + 1);
                    c[c.Length - 1] = k;
                }
                catch
                {
                    dialogExample d = new dialogExample();
                    d.lbl1.Content = String.Format("In column {0} at row number {1}" + Environment.NewLine + ", there is incorrect data", name, ((i + 1).ToString()));
                    d.title.Content = "Warning";
                    d.lbl2.Content = "Do you want that we correct this?";
                    d.title.Content = "Warning";
                    dg.SelectedIndex = i;
                    dg.ScrollIntoView(dg.SelectedItem);
                    bool? result = d.ShowDialog();
                    if (result == true)
                    {

                        Array.Resize(ref c, c.Length + 1);
                        // This reads the element before the one just added. A bad first cell has
                        // none, so it takes the day before the next cell's date.
                        c[c.Length - 1] = c.Length > 1 ? c[c.Length - 2].AddDays(1) : inteToDateTime(s[i + 1], type).AddDays(-1);
                    }
                    else
                    {
                    }

                }
            }
            return c;
        }

        /// <summary>
        /// Goes on only when the registry value under the current user is found in the KNNWG_Keys
        /// resource; otherwise the Register window opens. A missing key makes GetValue return null,
        /// the ToString call then throws, and the catch sends that case to Register too.
        /// </summary>
        private void generate_Click(object sender, RoutedEventArgs e)
        {
            String reg = "";
            try
            {
                reg = Registry.GetValue(@"HKEY_CURRENT_USER\software\melsato", "wg", "").ToString();
            }
            catch
            {
                reg = null;
            }

            if (reg != null & reg != "")
            {
                bool result = (KNN_WG.Properties.Resources.KNNWG_Keys.Contains(reg));
                if (result)
                {
                    // Checkbox states in the fixed order Tmin, Tmax, Rain, Srad, Humid, Wspd, ETo.
                    // Both the packing into pars and the unpacking of res follow this order, so
                    // changing one without the other assigns outputs to the wrong variables.
                    bool[] b = { chkTmin.IsChecked.Value, chkTmax.IsChecked.Value, chkRain.IsChecked.Value, chkSrad.IsChecked.Value, chkHumid.IsChecked.Value, chkWspd.IsChecked.Value, chkETo.IsChecked.Value };
                    int n = b.Where(v => v).ToArray().Length;
                    // At least three variables must be checked; with fewer, the wait cursor is
                    // never set and only a message appears.
                    if (n > 2)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        // pars holds only the checked variables, packed densely: with Tmin, Rain
                        // and ETo checked they land in slots 0, 1 and 2.
                        var pars = new double[n][,];
                        int i = 0;
                        if (b[0])
                        {
                            pars[i] = jaggedTomulti(variables.Tmin);
                            i++;
                        }
                        if (b[1])
                        {
                            pars[i] = jaggedTomulti(variables.Tmax);
                            i++;
                        }
                        if (b[2])
                        {
                            pars[i] = jaggedTomulti(variables.Rain);
                            i++;
                        }
                        if (b[3])
                        {
                            pars[i] = jaggedTomulti(variables.Srad);
                            i++;
                        }
                        if (b[4])
                        {
                            pars[i] = jaggedTomulti(variables.Humid);
                            i++;
                        }
                        if (b[5])
                        {
                            pars[i] = jaggedTomulti(variables.Wspd);
                            i++;
                        }
                        if (b[6])
                        {
                            pars[i] = jaggedTomulti(variables.ETo);
                            i++;
                        }
                        int stFut = (int)this.stFut.SelectedItem;
                        int enFut = (int)this.enFut.SelectedItem;
                        int stBase = (int)this.stBase.SelectedItem;
                        int enBase = (int)this.enBase.SelectedItem;
                        variables.stFut = stFut;
                        variables.enFut = enFut;


                        // The base calibration rows start one past the future-start selection
                        // index and end at the base-end selection index. The generated rows start
                        // at 0 and span the same count. For example, indices 3 and 8 give base
                        // rows 4 to 8 and generated rows 0 to 4.
                        variables.stCalibInBase = this.stFut.SelectedIndex + 1;
                        variables.enCalibInBase = this.enBase.SelectedIndex;
                        variables.stCalibInFut = 0;
                        variables.enCalibInFut = variables.enCalibInBase - variables.stCalibInBase;

                        // size counts the years from the future start to the base end inclusive,
                        // so 2000 and 2005 give 6. siObs is the rest of the future span: with
                        // enFut 2010 it is 2010 - 2000 - 6 + 1 = 5.
                        int size = (int)this.enBase.SelectedItem - stFut + 1;
                        int siObs = enFut - stFut - size + 1;
                        // A size of 1 or less means the future does not start before the base
                        // ends, so nothing is generated and the cursor is reset.
                        if (size > 1)
                        {
                            var res = Calculater.knnGen(pars, stBase, enBase, size, siObs);

                            int j = 0;
                            // res comes back in the same dense order as pars, so j walks it with
                            // the same checks.
                            if (b[0])
                            {
                                variables.TminOut = res[j];
                                j++;
                            }
                            if (b[1])
                            {
                                variables.TmaxOut = res[j];
                                j++;
                            }
                            if (b[2])
                            {
                                variables.RainOut = res[j];
                                j++;
                            }
                            if (b[3])
                            {
                                variables.SradOut = res[j];
                                j++;
                            }
                            if (b[4])
                            {
                                variables.HumidOut = res[j];
                                j++;
                            }
                            if (b[5])
                            {
                                variables.WspdOut = res[j];
                                j++;
                            }
                            if (b[6])
                            {
                                variables.EToOut = res[j];
                                j++;
                            }

                            // The output, index and comparison panels open only after a successful
                            // run, and gbFerq is disabled.
                            gbOutD.IsEnabled = true;
                            gbOutP.IsEnabled = true;
                            gbIndex.IsEnabled = true;
                            gbCompKnn.IsEnabled = true;

                            gbFerq.IsEnabled = false;

                            Mouse.OverrideCursor = null;
                            System.Windows.MessageBox.Show("Genereate complete");
                        }
                        else
                        {
                            Mouse.OverrideCursor = null;
                            System.Windows.MessageBox.Show("You should select start of future less than end of base!");
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("You should select at least 3 Variables!");
                    }
                }
                else
                {
                    Register rg = new Register();
                    rg.Show();
                }
            }
            else
            {
                Register rg = new Register();
                rg.Show();
            }
        }

        /// <summary>
        /// Rebuilds dgOut from the generated Tmin table and passes the grid to sortDG. Nothing
        /// happens until a generation has filled TminOut. ItemsSource is cleared before the new
        /// view is bound.
        /// </summary>
        private void rdTmin_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.TminOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "Tmin";
                dgOut.ItemsSource = functions.array2dt(variables.TminOut).DefaultView;
                sortDG(dgOut);
            }
        }

        /// <summary>
        /// This and the other output handlers follow the Tmin pattern and differ only in the output
        /// field and the header text.
        /// </summary>
        private void rdTmax_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.TmaxOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "Tmax";
                dgOut.ItemsSource = functions.array2dt(variables.TmaxOut).DefaultView;
                sortDG(dgOut);
            }
        }

        private void rdRain_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.RainOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "Rain";
                dgOut.ItemsSource = functions.array2dt(variables.RainOut).DefaultView;
                sortDG(dgOut);
            }
        }

        private void rdSrad_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.SradOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "Srad";
                dgOut.ItemsSource = functions.array2dt(variables.SradOut).DefaultView;
                sortDG(dgOut);
            }
        }

        private void rdHumid_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.HumidOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "Humidity";
                dgOut.ItemsSource = functions.array2dt(variables.HumidOut).DefaultView;
                sortDG(dgOut);
            }
        }

        private void rdWspd_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.WspdOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "WSPD";
                dgOut.ItemsSource = functions.array2dt(variables.WspdOut).DefaultView;
                sortDG(dgOut);
            }
        }
        private void rdETo_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.EToOut != null)
            {
                dgOut.ItemsSource = null;
                gbOutData.Header = "ETo";
                dgOut.ItemsSource = functions.array2dt(variables.EToOut).DefaultView;
                sortDG(dgOut);
            }
        }

        /// <summary>
        /// Draws observed Tmin for the base years in red and generated Tmin for the future years in
        /// black on chartPlot2. Each line replaces the one from the previous call. Monthly mode
        /// uses 12 points a year and daily mode 365, so two base years give 24 or 730 observed
        /// points.
        /// </summary>
        private void rdTminplot_Checked(object sender, RoutedEventArgs e)
        {
            if (variables.TminOut != null)
            {
                if(lineObs!=null) chartPlot2.Children.Remove(lineObs);
                int size = 365;
                if (chkMonthly.IsChecked.Value) size = 12;
                // The date array has one slot per point for every base year, counted inclusively.
                // The dates step from January 1 of each year by months or by days.
                DateTime[] dt = new DateTime[((int)enBase.SelectedItem - (int)stBase.SelectedItem + 1) * size];

                if (chkMonthly.IsChecked.Value) size = 12;
                int si = 0;
                for (int i = (int)stBase.SelectedItem; i <= (int)enBase.SelectedItem; i++)
                {
                    DateTime t1 = new DateTime(i, 1, 1);

                    for (int j = 0; j < size; j++)
                    {
                        if (chkMonthly.IsChecked.Value) dt[si] = t1.AddMonths(j);
                        else dt[si] = t1.AddDays(j);
                        si++;
                    }
                }
                var serasDate = dt;

                decimal[] seraObs;
                if (chkMonthly.IsChecked.Value)
                    seraObs = functions.day2month_Dt_jagged(variables.Tmin, false);
                else
                    seraObs = functions.To1DimJag<double>(variables.Tmin);

                List<DateTime> obsXs = new List<DateTime>();
                List<double> obsYs = new List<double>();
                // The loop follows the date count, so the observed series needs at least that many
                // values or the index throws.
                for (int i = 0; i < serasDate.Length; i++)
                {
                    obsXs.Add(serasDate[i]);
                    obsYs.Add(Convert.ToDouble(seraObs[i]));
                }
                verax2.Content = "Tmin";
                
                var dsx = new EnumerableDataSource<DateTime>(obsXs);
                // Dates are mapped to doubles through Date2.ConvertToDouble for the x axis, while
                // the y values pass through unchanged.
                dsx.SetXMapping(t1 => Date2.ConvertToDouble(t1));
                var dsy = new EnumerableDataSource<double>(obsYs);
                dsy.SetYMapping(k => k);
                var serasData = new CompositeDataSource(dsx, dsy);
                lineObs = new LineGraph(serasData);

                lineObs.LinePen = new Pen(Brushes.Red, 0.5);
                lineObs.Name = "Obs";
                lineObs.Description = new PenDescription("Obs");
                chartPlot2.Children.Add(lineObs);

                // The previous future line is removed before the new one is added, so checking
                // again does not stack lines.
                if(lineFut!=null) chartPlot2.Children.Remove(lineFut);
                int size2 = 365;
                if (chkMonthly.IsChecked.Value) size2 = 12;
                DateTime[] dt2 = new DateTime[((int)enFut.SelectedItem - (int)stFut.SelectedItem + 1) * size2];
                for (int i = (int)stFut.SelectedItem; i <= (int)enFut.SelectedItem; i++)
                {
                    // The first slot of each future year is January 1, and every later slot adds
                    // one month or one day to the slot before it.
                    dt2[(i -(int) stFut.SelectedItem) * size2] = new DateTime(i,1,1);
                    for (int j = 1; j < size2; j++)
                        if (chkMonthly.IsChecked.Value)
                            dt2[(i - (int)stFut.SelectedItem) * size2 + j] = dt2[(i - (int)stFut.SelectedItem) * size2 + j - 1].AddMonths(1);
                        else
                            dt2[(i - (int)stFut.SelectedItem) * size2 + j] = dt2[(i - (int)stFut.SelectedItem) * size2 + j - 1].AddDays(1);
                }
                decimal[] serafut;
                if (chkMonthly.IsChecked.Value)
                    serafut = functions.day2month_daily(variables.TminOut, false);
                else
                    serafut = functions.To1Dim<double>(variables.TminOut);
                    

                List<DateTime> futXs = new List<DateTime>();
                List<double> futYs = new List<double>();
                // The values come from TminOut, as monthly values or as the flattened series. dt2
                // sets the count, so serafut needs at least that many entries.
                for (int i = 0; i < dt2.Length; i++)
                {
                    futXs.Add(dt2[i]);
                    futYs.Add(Convert.ToDouble(serafut[i]));
                }
                verax2.Content = "Tmin";

                var dsxx = new EnumerableDataSource<DateTime>(futXs);
                dsxx.SetXMapping(t1 => Date2.ConvertToDouble(t1));
                var dsyy = new EnumerableDataSource<double>(futYs);
                dsyy.SetYMapping(k => k);
                var serasData2 = new CompositeDataSource(dsxx, dsyy);

                lineFut = new LineGraph(serasData2);

                lineFut.LinePen = new Pen(Brushes.Black, 0.5);
                lineFut.Name = "Future";
                lineFut.Description = new PenDescription("Future");
                chartPlot2.Children.Add(lineFut);
            }
        }
    }
}
