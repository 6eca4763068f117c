/*
 * Compares a generated weather series with a reference series and loads a second series from Excel
 * to plot against it. Five score handlers each take two decimal series from getDataForIndex for
 * the variable whose radio button is checked. They show Pearson, Spearman, mean bias,
 * Nash-Sutcliffe or d in inexKNN. The Excel flow needs a set order of steps: openFileComp_Click
 * lists the sheets, sheetSelect_SelectionChanged loads one into variables.dt2, the column combo
 * boxes mark the date and value columns, and LoadVarComp_Click fills variables.urVariable and
 * draws it. The Tmin radio handlers add and remove the KNN line on chartPlot2C next to that
 * series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Accord.Math;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Computes the Pearson correlation for the checked variable. Each radio block runs only if
        /// that variable's output array is loaded. If more than one radio button were checked, the
        /// later block would overwrite the earlier one's data.
        /// </summary>
        private void pearknn_Click(object sender, RoutedEventArgs e)
        {
            // Both series start as null. If no radio button is checked, or the checked variable's
            // output is not loaded, the final check fails and inexKNN is left unchanged.
            decimal[] dataGenstat = null;
            decimal[] dataKNN = null;
            if (rdTminIndex.IsChecked.Value)
            {

                if (variables.TminOut != null)
                {
                    // getDataForIndex receives a short variable code and the monthly flag. Its
                    // Item1 goes to dataGenstat and its Item2 to dataKNN, and every score handler
                    // keeps this same pairing.
                    var sampleTmin = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmin.Item1;
                    dataKNN = sampleTmin.Item2;
                }

            }

            if (rdTmaxIndex.IsChecked.Value)
            {

                if (variables.TmaxOut != null)
                {
                    var sampleTmax = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmax.Item1;
                    dataKNN = sampleTmax.Item2;
                }
            }
            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {
                    var sampleRain = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleRain.Item1;
                    dataKNN = sampleRain.Item2;
                }
            }
            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var sampleSrad = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleSrad.Item1;
                    dataKNN = sampleSrad.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var sampleHumi = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleHumi.Item1;
                    dataKNN = sampleHumi.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var sampleWspd = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleWspd.Item1;
                    dataKNN = sampleWspd.Item2;
                }
            }
            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var sampleETo = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleETo.Item1;
                    dataKNN = sampleETo.Item2;
                }
            }

            // Both arrays must be non-null before a score is computed. The non-short-circuit & has
            // no effect here, because both operands are plain null checks.
            if ((dataGenstat != null) & (dataKNN != null))
            {

                // MathNet's correlation functions take double sequences, so both decimal series
                // are converted first. The KNN series becomes the first argument.
                double[] newdata1 = dataKNN.Select(v => Convert.ToDouble(v)).ToArray();
                double[] newdata2 = dataGenstat.Select(v => Convert.ToDouble(v)).ToArray();
                // Math.Round with a double and a digit count rounds exact midpoints to the even
                // digit. For example, a coefficient of 0.125 is shown as 0.12, not 0.13.
                double Value = Math.Round(MathNet.Numerics.Statistics.Correlation.Pearson(newdata1, newdata2), 2);
                // Value.ToString uses the current culture, so the decimal separator follows the
                // user's system settings.
                inexKNN.Text = "Pearson: " + Value.ToString();
            }

        }

        /// <summary>
        /// Uses the same variable selection as pearknn_Click, but scores by rank correlation, so
        /// only the ordering of the values matters.
        /// </summary>
        private void spearknn_Click(object sender, RoutedEventArgs e)
        {
            // As in the Pearson handler, the series stay null unless a checked variable also has
            // loaded output.
            decimal[] dataGenstat = null;
            decimal[] dataKNN = null;
            if (rdTminIndex.IsChecked.Value)
            {

                if (variables.TminOut != null)
                {
                    var sampleTmin = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmin.Item1;
                    dataKNN = sampleTmin.Item2;
                }

            }

            if (rdTmaxIndex.IsChecked.Value)
            {

                if (variables.TmaxOut != null)
                {
                    var sampleTmax = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmax.Item1;
                    dataKNN = sampleTmax.Item2;
                }
            }
            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {
                    var sampleRain = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleRain.Item1;
                    dataKNN = sampleRain.Item2;
                }
            }
            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var sampleSrad = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleSrad.Item1;
                    dataKNN = sampleSrad.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var sampleHumi = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleHumi.Item1;
                    dataKNN = sampleHumi.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var sampleWspd = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleWspd.Item1;
                    dataKNN = sampleWspd.Item2;
                }
            }
            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var sampleETo = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleETo.Item1;
                    dataKNN = sampleETo.Item2;
                }
            }

            if ((dataGenstat != null) & (dataKNN != null))
            {
                double[] newdata1 = dataKNN.Select(v => Convert.ToDouble(v)).ToArray();
                double[] newdata2 = dataGenstat.Select(v => Convert.ToDouble(v)).ToArray();
                // Spearman correlates the ranks of the values. For example, KNN {1, 5, 3} against
                // {10, 30, 20} ranks as {1, 3, 2} in both series and gives 1.00, even though the
                // values themselves differ.
                double Value = Math.Round(MathNet.Numerics.Statistics.Correlation.Spearman(newdata1, newdata2), 2);
                inexKNN.Text = "Spearman: " + Value.ToString();


            }

        }

        /// <summary>
        /// Same variable selection as the other score handlers. Here the score is the mean bias:
        /// the mean of the signed differences between the two series.
        /// </summary>
        private void maeknn_Click(object sender, RoutedEventArgs e)
        {
            // This handler keeps the data as decimal throughout, so no conversion to double is
            // needed before the difference is averaged.
            decimal[] dataGenstat = null;
            decimal[] dataKNN = null;
            if (rdTminIndex.IsChecked.Value)
            {

                if (variables.TminOut != null)
                {
                    var sampleTmin = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmin.Item1;
                    dataKNN = sampleTmin.Item2;
                }

            }

            if (rdTmaxIndex.IsChecked.Value)
            {

                if (variables.TmaxOut != null)
                {
                    var sampleTmax = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmax.Item1;
                    dataKNN = sampleTmax.Item2;
                }
            }
            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {
                    var sampleRain = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleRain.Item1;
                    dataKNN = sampleRain.Item2;
                }
            }
            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var sampleSrad = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleSrad.Item1;
                    dataKNN = sampleSrad.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var sampleHumi = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleHumi.Item1;
                    dataKNN = sampleHumi.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var sampleWspd = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleWspd.Item1;
                    dataKNN = sampleWspd.Item2;
                }
            }
            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var sampleETo = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleETo.Item1;
                    dataKNN = sampleETo.Item2;
                }
            }

            if ((dataGenstat != null) & (dataKNN != null))
            {
                // Zip pairs items by position and stops at the shorter series, so any extra tail
                // of the longer one is ignored. Average throws on an empty sequence, so two empty
                // arrays raise an exception here instead of showing a value. Example: KNN {1, 4}
                // against {2, 2} gives differences {-1, 2} and a score of 0.50.
                decimal Value = Math.Round(dataKNN.Zip(dataGenstat, (v, t) => v - t).ToArray().Average(), 2);
                // Math.Round on a decimal also rounds exact midpoints to even, so a mean of 0.125
                // is shown as 0.12.
                inexKNN.Text = "MBE: " + Value.ToString();
            }
        }

        /// <summary>
        /// Scores the checked variable with Nash-Sutcliffe efficiency. The variable selection is
        /// the same as in the other score handlers.
        /// </summary>
        private void nseknn_Click(object sender, RoutedEventArgs e)
        {
            // If both series are still null when the end is reached, nothing is computed or shown.
            decimal[] dataGenstat = null;
            decimal[] dataKNN = null;
            if (rdTminIndex.IsChecked.Value)
            {

                if (variables.TminOut != null)
                {
                    var sampleTmin = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmin.Item1;
                    dataKNN = sampleTmin.Item2;
                }

            }

            if (rdTmaxIndex.IsChecked.Value)
            {

                if (variables.TmaxOut != null)
                {
                    var sampleTmax = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmax.Item1;
                    dataKNN = sampleTmax.Item2;
                }
            }
            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {
                    var sampleRain = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleRain.Item1;
                    dataKNN = sampleRain.Item2;
                }
            }
            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var sampleSrad = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleSrad.Item1;
                    dataKNN = sampleSrad.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var sampleHumi = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleHumi.Item1;
                    dataKNN = sampleHumi.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var sampleWspd = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleWspd.Item1;
                    dataKNN = sampleWspd.Item2;
                }
            }
            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var sampleETo = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleETo.Item1;
                    dataKNN = sampleETo.Item2;
                }
            }

            if ((dataGenstat != null) & (dataKNN != null))
            {
                // functions.nash_sutclif takes the decimal arrays directly, with the KNN series
                // first and the other series second. Its double result is rounded to two digits
                // before display.
                double Value = Math.Round(functions.nash_sutclif(dataKNN, dataGenstat), 2);
                inexKNN.Text = "Nash-Sutcliffe: " + Value.ToString();
            }
        }

        /// <summary>
        /// Scores the checked variable with the d index from functions.d_coeef. The selection and
        /// null handling are the same as in the other score handlers.
        /// </summary>
        private void dknn_Click(object sender, RoutedEventArgs e)
        {
            decimal[] dataGenstat = null;
            decimal[] dataKNN = null;
            if (rdTminIndex.IsChecked.Value)
            {

                if (variables.TminOut != null)
                {
                    var sampleTmin = getDataForIndex("tm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmin.Item1;
                    dataKNN = sampleTmin.Item2;
                }

            }

            if (rdTmaxIndex.IsChecked.Value)
            {

                if (variables.TmaxOut != null)
                {
                    var sampleTmax = getDataForIndex("tx", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleTmax.Item1;
                    dataKNN = sampleTmax.Item2;
                }
            }
            if (rdRainIndex.IsChecked.Value)
            {
                if (variables.RainOut != null)
                {
                    var sampleRain = getDataForIndex("rn", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleRain.Item1;
                    dataKNN = sampleRain.Item2;
                }
            }
            if (rdSradIndex.IsChecked.Value)
            {
                if (variables.SradOut != null)
                {
                    var sampleSrad = getDataForIndex("sr", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleSrad.Item1;
                    dataKNN = sampleSrad.Item2;
                }
            }

            if (rdHumiIndex.IsChecked.Value)
            {
                if (variables.HumidOut != null)
                {
                    var sampleHumi = getDataForIndex("hm", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleHumi.Item1;
                    dataKNN = sampleHumi.Item2;
                }
            }

            if (rdWindIndex.IsChecked.Value)
            {
                if (variables.WspdOut != null)
                {
                    var sampleWspd = getDataForIndex("ws", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleWspd.Item1;
                    dataKNN = sampleWspd.Item2;
                }
            }
            if (rdEToIndex.IsChecked.Value)
            {
                if (variables.EToOut != null)
                {
                    var sampleETo = getDataForIndex("et", chkMonthlyIndex.IsChecked.Value);
                    dataGenstat = sampleETo.Item1;
                    dataKNN = sampleETo.Item2;
                }
            }

            if ((dataGenstat != null) & (dataKNN != null))
            {
                // The KNN series is passed first, in the same order the Nash-Sutcliffe handler
                // uses. The result is rounded to two decimal places.
                double Value = Math.Round(functions.d_coeef(dataKNN, dataGenstat), 2);
                inexKNN.Text = "d: " + Value.ToString();
            }
        }

        // comparison KNN with UR

        private void openFileComp_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless both stCompare and enCompare have a selection.
            if ((stCompare.SelectedItem != null) &(enCompare.SelectedItem !=null))
            {
                // The interval word appears only in the warning text. It shows whether the sheet
                // is expected to hold daily values or monthly averages.
                string interval = "daily";
                if (chkMonthCom.IsChecked.Value)
                    interval = "monthly average";
                // The casts unbox SelectedItem, so stCompare and enCompare hold boxed int years.
                MessageBox.Show(string.Format("You should select start at {0} and end at {1} in {2}.",
                    (int)stCompare.SelectedItem, (int)enCompare.SelectedItem,interval),"Warning");
                // Clearing the list raises sheetSelect's SelectionChanged event with no selected
                // item. That is why the sheet handler checks SelectedItem for null.
                sheetSelect.Items.Clear();
                System.Windows.Forms.OpenFileDialog opf = new System.Windows.Forms.OpenFileDialog();
                opf.InitialDirectory = "C:\\";
                opf.Title = "Open Input Excel File.";
                // The filter offers two entries, one for .xlsx files and one for .xls files.
                opf.Filter = "Excel File(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                // This uses the Windows Forms dialog, so its result is compared with the Windows
                // Forms DialogResult, not with a WPF nullable bool.
                System.Windows.Forms.DialogResult result = opf.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string[] shts = functions.sheetRead(opf.FileName);
                    // The chosen path is kept in opfFileName. sheetSelect_SelectionChanged reads
                    // it when the user picks a sheet.
                    opfFileName = opf.FileName;
                    histsheet.IsEditable = true;
                    sheetSelect.Text = "Select Sheet";
                    // A WPF ItemsControl cannot have items added to its Items collection while
                    // ItemsSource is set. So the source is cleared before the sheet names are
                    // added one by one.
                    sheetSelect.ItemsSource = null;
                    for (int shtNam = 0; shtNam < shts.Length; shtNam++)
                    {
                        sheetSelect.Items.Add(shts[shtNam]);
                    }
                    sheetSelect.IsEnabled = true;
                }
            }
        }
        private void sheetSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sheetSelect.SelectedItem != null)
            {
                // Each sheet choice replaces variables.dt2 with the table functions.excelRead
                // builds from the saved file path and the sheet name.
                variables.dt2 = new DataTable();
                variables.dt2 = functions.excelRead(opfFileName, sheetSelect.SelectedItem.ToString());
                // Date and value columns marked on an earlier sheet do not apply to this one.
                comSelDate_comparesion = -1; comSelVar_comparesion = -1;
                if (dgComp.Columns.Count > 0)
                {
                    // Old columns are removed so that the columns generated for the new table are
                    // the only ones left in dgComp.
                    dgComp.Columns.Clear();
                }

                dgComp.ItemsSource = variables.dt2.DefaultView;
                // One combo box is made per table column. They are kept in Comp1 so that each one
                // can serve as a column header.
                this.Comp1 = new ComboBox[variables.dt2.Columns.Count];

                for (int i = 0; i < variables.dt2.Columns.Count; i++)
                {
                    Comp1[i] = new ComboBox();
                    // The name col_ followed by the 1-based column number is what
                    // dgComp_SelectionChanged parses to find the column. For example, the third
                    // column gets the name col_3.
                    Comp1[i].Name = "col_" + (i + 1).ToString();
                    Comp1[i].Text = "Select Variable";
                    // The order of these items sets the SelectedIndex values the selection handler
                    // checks: 0 is None, 1 is Date and 2 is Your Variable.
                    Comp1[i].Items.Add("None");
                    Comp1[i].Items.Add("Date");
                    Comp1[i].Items.Add("Your Variable");
                    Comp1[i].Width = 60;
                    this.Comp1[i].SelectionChanged += new SelectionChangedEventHandler(this.dgComp_SelectionChanged);
                    // This line expects dgComp to already have one column per DataTable column at
                    // this point, so that Columns[i] exists for every i.
                    dgComp.Columns[i].Header = Comp1[i];
                }
                // The year format, load button and header option are enabled only after a sheet
                // has been loaded.
                yearFormat1.IsEnabled = true;
                LoadVarComp.IsEnabled = true;
                chkIsHeaderComp.IsEnabled = true;
            }

        }

        /// <summary>
        /// Records which column the user marked as date or as value. Every choice first clears the
        /// roles that pointed at this column, and a later pick of the same role replaces the
        /// earlier column.
        /// </summary>
        private void dgComp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadVarComp.IsEnabled = true;
            ComboBox histComboBox = (ComboBox)e.Source;
            // Splits the combo box name at the underscore and subtracts one to get a 0-based
            // index. For example, col_3 gives column 2.
            int colmn = Convert.ToInt16(histComboBox.Name.Split('_')[1]) - 1;
            if (comSelDate_comparesion == colmn) comSelDate_comparesion = -1;
            if (comSelVar_comparesion == colmn) comSelVar_comparesion = -1;

            // Picking None, index 0, only clears the roles this column held. It does not set any
            // new role.
            if (histComboBox.SelectedIndex == 1)
            {
                comSelDate_comparesion = colmn;
            }
            else if (histComboBox.SelectedIndex == 2)
            {
                comSelVar_comparesion = colmn;
            }

        }

        private void LoadVarComp_Click(object sender, RoutedEventArgs e)
        {
            // A load needs both a date column and a value column. Otherwise the final warning is
            // shown and no state changes.
            if ((comSelDate_comparesion != -1) & (comSelVar_comparesion != -1))
            {
                if (chkMonthCom.IsChecked.Value)
                {
                    // With monthly data, the monthly index option is forced on and locked, because
                    // the loaded series is already monthly.
                    chkMonthlyIndexComp.IsEnabled = false;
                    chkMonthlyIndexComp.IsChecked = true;
                }
                List<string> dateComp = new List<string>();
                List<string> varComp = new List<string>();
                // Reads every row of the chosen sheet as a string. The date and value lists
                // therefore line up by row number.
                for (int i = 0; i < variables.dt2.Rows.Count; i++)
                {
                    if (comSelDate_comparesion != -1)
                        dateComp.Add(variables.dt2.Rows[i][comSelDate_comparesion].ToString());
                    if (comSelVar_comparesion != -1)
                        varComp.Add(variables.dt2.Rows[i][comSelVar_comparesion].ToString());
                }
                string strDate1 = "";

                // The year format index chooses the date pattern passed to convArray_string. An
                // index outside 0 to 8 leaves the pattern as an empty string.
                if (yearFormat1.SelectedIndex == 0)
                {
                    strDate1 = "yyyy";
                }
                else if (yearFormat1.SelectedIndex == 1)
                {
                    strDate1 = "yy";
                }
                else if (yearFormat1.SelectedIndex == 2)
                {
                    strDate1 = "yyyyddd";
                }
                else if (yearFormat1.SelectedIndex == 3)
                {
                    strDate1 = "yyddd";
                }
                else if (yearFormat1.SelectedIndex == 4)
                {
                    strDate1 = "MM/dd/yyyy";
                }
                else if (yearFormat1.SelectedIndex == 5)
                {
                    strDate1 = "MM/dd/yy";
                }
                else if (yearFormat1.SelectedIndex == 6)
                {
                    strDate1 = "dd/MM/yyyy";
                }
                else if (yearFormat1.SelectedIndex == 7)
                {
                    strDate1 = "dd/MM/yy";
                }
                else if (yearFormat1.SelectedIndex == 8)
                {
                    strDate1 = "yyyyMMdd";
                }
                // The date strings are converted to DateTime values. The header flag is passed
                // along with them, and the value conversion then receives these dates.
                DateTime[] dtm = convArray_string(dateComp.ToArray(), "Years", strDate1, dgComp, chkIsHeaderComp.IsChecked.Value);
                List<double> varUrComp = new List<double>();
                if (varComp.Count > 0)
                    varUrComp = convArray_double(varComp.ToArray(), "Your Variable", dtm, dgComp, chkIsHeaderComp.IsChecked.Value).ToList();

                int[] agg = new int[0];
                //concat date and data from excel sheet
                short[] dtime1 = new short[0];
                short[] ddate = new short[0];
                Array.Resize(ref agg, dtm.Length);
                // gendates refers to the same array as dtm. The same reference is also stored in
                // variables.datesComparesion.
                DateTime[] gendates = dtm;
                variables.datesComparesion = gendates;
                //find blocks of data in time series in excel formatted sheet
               
                int syear = gendates.Min(v => v.Year);
                // Min and Max throw on an empty array, so the sheet must contain at least one
                // parsed date.
                int eyear = gendates.Max(v => v.Year);

                 // The loaded data must begin and end exactly in the years chosen in stCompare and
                 // enCompare. Otherwise only the warning in the else branch is shown.
                 if ((syear == (int)stCompare.SelectedItem) & (eyear == (int)enCompare.SelectedItem))
                {

                // synl is the number of years covered, and vlscnt is the fixed number of slots per
                // year. For example, 1991 to 1993 daily gives 3 rows of 365 slots.
                int synl = eyear - syear + 1;
                int vlscnt = 365;
                if (chkMonthCom.IsChecked.Value)
                    vlscnt = 12;

                if(varComp.Count>0)
                {
                    variables.urVariable = new double[synl][];
                    // Only the first year's row is made up front, at index 0. This assumes the
                    // first date in the sheet belongs to the earliest year.
                    variables.urVariable[0] = new double[vlscnt];
                }
                int ltsdgst = gendates[0].Year;
                int ii = 0;

                //save variable in per day
                for (int j = 0; j < gendates.Length; j++)
                {
                    // A new row starts whenever the year changes. The dates must therefore be
                    // grouped by year and in ascending order, and a year that has no dates keeps a
                    // null row.
                    if (ltsdgst != gendates[j].Year)
                    {
                        ltsdgst = gendates[j].Year;
                        //variable
                        if(varComp.Count>0)
                        variables.urVariable[ltsdgst - syear] = new double[vlscnt];
                        ii = 0;

                    }
                    // Values past the last slot of a year are dropped. In a daily leap year the
                    // 366th day is skipped, and a year with fewer values keeps zeros in its
                    // trailing slots.
                    if (ii == vlscnt)
                        continue;
                    //variable
                    if (varComp.Count>0)
                    variables.urVariable[ltsdgst - syear][ii] = varUrComp[j];
                    ii++;
                }
                // The stored start and end years come from the first and last dates in the sheet,
                // not from the minimum and maximum.
                variables.stComparesion = gendates[0].Year;
                variables.enComparesion = gendates[gendates.Length - 1].Year;
                // The index comparison group is enabled only when the KNN comparison group is
                // already enabled.
                if (gbCompKnn.IsEnabled)
                {
                    gbIndComp.IsEnabled = true;
                }
                MessageBox.Show("Succeed.");

                int cnt = 365;
                chkMonthlyIndexComp.IsEnabled = true;
                if (chkMonthCom.IsChecked.Value)
                {
                    cnt = 12;
                    chkMonthlyIndexComp.IsEnabled = false;
                }
                // Builds cnt dates per selected year, each starting on January 1 and stepping by
                // months or by days. A daily leap year therefore stops at December 30, because
                // only 365 days are made.
                DateTime[] dates = new DateTime[((int)enCompare.SelectedItem - (int)stCompare.SelectedItem + 1) * (cnt)];
                for (int j = (int)stCompare.SelectedItem; j <= (int)enCompare.SelectedItem; j++)
                {
                    dates[(j - (int)stCompare.SelectedItem) * (cnt)] = new DateTime(j, 1, 1);
                    for (int k = 1; k < cnt; k++)
                        if (chkMonthCom.IsChecked.Value)
                            dates[(j - (int)stCompare.SelectedItem) * (cnt) + k] = dates[(j - (int)stCompare.SelectedItem) * (cnt) + k - 1].AddMonths(1);
                        else
                            dates[(j - (int)stCompare.SelectedItem) * (cnt) + k] = dates[(j - (int)stCompare.SelectedItem) * (cnt) + k - 1].AddDays(1);

                }
              
                // Flattens the rows year by year into one series. Because the start and end years
                // match the selection, its length equals dates.Length, which is years times cnt.
                decimal[] Data1 = functions.To1DimJag<double>(variables.urVariable);

                List<DateTime> time = new List<DateTime>();
                List<double> data = new List<double>();
                for (int j = 0; j < dates.Length; j++)
                {
                    time.Add(dates[j]);
                    data.Add(Convert.ToDouble(Data1[j]));
                }

                var ds = new EnumerableDataSource<DateTime>(time);
                // Date2Comp's ConvertToDouble turns each date into an x value on the chart. The
                // numbers themselves become the y values through an identity mapping.
                ds.SetXMapping(t1 => Date2Comp.ConvertToDouble(t1));
                var ds2 = new EnumerableDataSource<double>(data);
                ds2.SetYMapping(k => k);
                var compds = new CompositeDataSource(ds, ds2);
                // The series is drawn in red under the legend name "Future". It is kept in
                // compUrVar so the uncheck handlers can remove it; a line from an earlier load
                // is removed first.
                if (compUrVar != null) chartPlot2C.Children.Remove(compUrVar);
                compUrVar = new LineGraph();
                compUrVar = new LineGraph(compds);
                compUrVar.LinePen = new Pen(Brushes.Red, 0.5);
                compUrVar.Name = "Future";
                compUrVar.Description = new PenDescription("Future"); 
                chartPlot2C.Children.Add(compUrVar);
                }
                else
                {
                    MessageBox.Show(string.Format("You should select start at {0} and end at {1}.",
                        (int)stCompare.SelectedItem, (int)enCompare.SelectedItem));
                }
            }
            else
            {
                MessageBox.Show("You Should Select atleast tree Variabels and Date column.", "Warning");
            }
        }
     
        /// <summary>
        /// Copies the selected span of years from variables.TminOut into a new array, shows it in
        /// dgOutCom and adds it to the chart as a black line.
        /// </summary>
        private void rdTminCom_Checked(object sender, RoutedEventArgs e)
        {
            dgOutCom.ItemsSource = null;
            // The rows are chosen by combo box position, not by year value. So row i of TminOut
            // must belong to the i-th year in stCompare's list, and enCompare must list the same
            // years.
            double[,] knnCom_Tmax = new double[enCompare.SelectedIndex - stCompare.SelectedIndex + 1, variables.TminOut.GetLength(1)];
            for (int i = stCompare.SelectedIndex; i <= enCompare.SelectedIndex; i++)
            {
                for (int j = 0; j < variables.TminOut.GetLength(1); j++)
                    knnCom_Tmax[i - stCompare.SelectedIndex, j] = variables.TminOut[i, j];
            }

            // The copied span is stored in variables.knnCompVar, where it can be reached beyond
            // this handler.
            variables.knnCompVar = knnCom_Tmax;

            int cnt = 365;
            if (chkMonthCom.IsChecked.Value)
            {
                cnt = 12;
                // For monthly comparison the daily rows are reduced by functions.day2month_daily
                // to a single series. It is shown as one column headed Tmin.
                compareKNN_Vari_Month = functions.day2month_daily(knnCom_Tmax, false);
                dgOutCom.ItemsSource = functions.array2dt1Dim(compareKNN_Vari_Month).DefaultView;
                dgOutCom.Columns[0].Header = "Tmin";
            }
            else
            {
                cnt = 365;
                compareKNN_Vari_Day = knnCom_Tmax;
                dgOutCom.ItemsSource = functions.array2dt(compareKNN_Vari_Day).DefaultView;
                // The daily view names 365 columns Day1 to Day365. This expects TminOut to have at
                // least 365 columns per year.
                for (int i = 0; i < 365; i++)
                    dgOutCom.Columns[i].Header = "Day" + (i + 1).ToString();
            }
            // The dates are built exactly as in LoadVarComp_Click, so the KNN line and the loaded
            // line share the same x positions.
            DateTime[] dates = new DateTime[((int)enCompare.SelectedItem - (int)stCompare.SelectedItem + 1) * (cnt)];
            for (int i = (int)stCompare.SelectedItem; i <= (int)enCompare.SelectedItem; i++)
            {
                dates[(i - (int)stCompare.SelectedItem) * (cnt)] = new DateTime(i, 1, 1);
                for (int j = 1; j < cnt; j++)
                    if (chkMonthCom.IsChecked.Value)
                        dates[(i - (int)stCompare.SelectedItem) * (cnt) + j] = dates[(i - (int)stCompare.SelectedItem) * (cnt) + j - 1].AddMonths(1);
                    else
                        dates[(i - (int)stCompare.SelectedItem) * (cnt) + j] = dates[(i - (int)stCompare.SelectedItem) * (cnt) + j - 1].AddDays(1);

            }

            decimal[] Data1;
            if (chkMonthCom.IsChecked.Value)
            {
                // The monthly series is computed again here instead of reusing
                // compareKNN_Vari_Month, but it comes from the same input.
                Data1 = functions.day2month_daily(knnCom_Tmax, false);
            }
            else
            {
                Data1 = functions.To1Dim(knnCom_Tmax);
            }

            List<DateTime> time = new List<DateTime>();
            List<double> data = new List<double>();
            for (int i = 0; i < dates.Length; i++)
            {
                time.Add(dates[i]);
                data.Add(Convert.ToDouble(Data1[i]));
            }
            verax2Comp.Content = "Tmin";
            var ds = new EnumerableDataSource<DateTime>(time);
            ds.SetXMapping(t1 => Date2Comp.ConvertToDouble(t1));
            var ds2 = new EnumerableDataSource<double>(data);
            ds2.SetYMapping(k => k);
            var compds = new CompositeDataSource(ds, ds2);
            // The line is kept in compTmin so that rdTminCom_Unchecked can remove it from
            // chartPlot2C.
            compTmin = new LineGraph(compds);
            compTmin.LinePen = new Pen(Brushes.Black, 0.5);
            compTmin.Name = "KNN";
            compTmin.Description = new PenDescription("KNN");
            chartPlot2C.Children.Add(compTmin);
        }

        private void rdTminCom_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking removes both the KNN line and the loaded line from the chart.
            chartPlot2C.Children.Remove(compTmin);
            if(compUrVar!=null)
            {
                chartPlot2C.Children.Remove(compUrVar);
                // Setting compUrVar to null means a later load will not try to remove a line that
                // is no longer on the chart.
                compUrVar = null;
            }
        }
    }
}
