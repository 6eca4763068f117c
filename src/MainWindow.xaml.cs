/*
 * Loads daily weather observations from a sheet of an Excel file, lets the user mark each sheet
 * column as the date or one of seven weather variables, and stores the parsed values in the shared
 * `variables` class as per-year arrays of 365 days. The steps run in order: opening a file fills
 * the sheet list and saves the path, choosing a sheet reads it into `variables.dt1` and puts a
 * role combo box in every column header, each combo choice records a column index in the combSel
 * fields, and the load button reads those indices to convert and store the data. After loading, it
 * fills the baseline and future year pickers, and switching to the third tab fills the comparison
 * year lists from `variables.stFut` and `variables.enFut`. Parsing of dates and numbers goes
 * through `convArray_string` and `convArray_double`, and Excel access goes through `functions`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Management;
using System.Data.OleDb;
using MathNet;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Win32;




using Microsoft.Research.DynamicDataDisplay.Charts;



using System.IO;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        LineGraph lineObs = new LineGraph();
        LineGraph lineFut = new LineGraph();
       
        LineGraph compTmin = new LineGraph();
        LineGraph compTmax = new LineGraph();
        LineGraph compRain = new LineGraph();
        LineGraph compSrad = new LineGraph();
        LineGraph compHumid = new LineGraph();
        LineGraph compWspd = new LineGraph();
        LineGraph compETo = new LineGraph();

        double[,] compareKNN_Vari_Day = null;
        decimal[] compareKNN_Vari_Month = null;
        LineGraph compUrVar = null;
        /// <summary>
        /// One role combo box per column of the loaded sheet, so comb[i] sits in the header of grid
        /// column i.
        /// </summary>
        ComboBox[] comb;
        ComboBox[] Comp1;
        /// <summary>
        /// Month abbreviations, index 0 for January.
        /// </summary>
        string[] head = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        string[] vars = new string[] { "Tmin", "Tmax", "Rain", "Srad", "Humid", "WSPD", "ETo" };
        string opfFileName = "";
        /// <summary>
        /// Each holds the zero-based column index in variables.dt1 chosen for that role, or -1 when
        /// no column has that role; histLoadVar_Click_1 reads them.
        /// </summary>
        int combSelTmin = -1; int combSelTmax = -1; int combSelRain = -1; int combSelSrad = -1; int combSelYears = -1;
        int combSelHumid = -1; int combSelWspd = -1;
        /// <summary>
        /// Column index of the ETo column, with the same -1 rule as the combSel fields.
        /// </summary>
        int compSelEt = -1;
        int comSelDate_comparesion = -1;
        int comSelVar_comparesion = -1;



        public MainWindow()
        {
            InitializeComponent();
            // The description block is filled in code as a heading line followed by two runs with
            // their own font sizes.
            description.TextWrapping = TextWrapping.Wrap;
            description.Inlines.Add("KNN-WG: \r\n");
            description.Inlines.Add(new Run("This tool generate weather data. It can prepare difrent outputs such as: Severity, Duration, Charts and export data to excel file. Furthermore, RDIT package can receive precipitation data in Excel file in a smart manner. It can correct and check  input file automatically by giving some comments to user. \r\n")
            {
                FontWeight = FontWeights.Regular,
                FontSize = 16
            });

            description.Inlines.Add(new Run("For more questions don't  hesitate to send email for us via: Support@DaltaNor.com ")
            {
                FontWeight = FontWeights.Regular,
                FontSize = 18
            });


            description.TextAlignment = TextAlignment.Justify;
        }



        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            try
            {
                // SelectionChanged is a routed event, so selection changes in controls inside the
                // tabs also reach this handler; for those e.Source is not a TabControl, the cast
                // throws and the empty catch ignores it.
                if (((TabControl)e.Source).SelectedIndex == 2)
                {


                    // Clearing first keeps the year lists from growing each time the tab is shown
                    // again.
                    stCompare.Items.Clear();
                    enCompare.Items.Clear();

                    // The range is inclusive, so stFut 2020 and enFut 2022 give the three entries
                    // 2020, 2021 and 2022 in both lists.
                    for (int i = variables.stFut; i <= variables.enFut; i++)
                    {
                        stCompare.Items.Add(i);
                        enCompare.Items.Add(i);
                    }

                    stCompare.SelectedItem = variables.stFut;
                    enCompare.SelectedItem = variables.enFut;

                    // A variable with no generated output cannot be compared, so its radio button
                    // is disabled; nothing here enables it again.
                    if (variables.TminOut == null) rdTminCom.IsEnabled = false;
                    if (variables.TmaxOut == null) rdTmaxCom.IsEnabled = false;
                    if (variables.RainOut == null) rdRainCom.IsEnabled = false;
                    if (variables.SradOut == null) rdSradCom.IsEnabled = false;
                    if (variables.HumidOut == null) rdHumidCom.IsEnabled = false;
                    if (variables.WspdOut == null) rdWspdCom.IsEnabled = false;
                    if (variables.EToOut == null) rdEtoCom.IsEnabled = false;



                }



            }
            catch
            {

            }




        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole WPF application.
            System.Windows.Application.Current.Shutdown();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shuts the WPF application down, then asks Windows Forms to start it again, which
            // returns the user to an empty window.
            System.Windows.Application.Current.Shutdown();
            System.Windows.Forms.Application.Restart(); 


        }

        private void openFile_Click(object sender, RoutedEventArgs e)
        {

            // Clearing the items raises histsheet_SelectionChanged_1 with no selection, which
            // returns at once.
            histsheet.Items.Clear();
            var ofdlg = new System.Windows.Forms.OpenFileDialog();
            ofdlg.InitialDirectory = @"C:\";
            ofdlg.Title = "Open Input Excel File.";
            ofdlg.Filter = "Excel File(*.xlsx)|*.xlsx|(*.xls)|*.xls";
            System.Windows.Forms.DialogResult dr = ofdlg.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                string[] sheetName = functions.sheetRead(ofdlg.FileName);
                // The path is kept for histsheet_SelectionChanged_1, which reads the chosen sheet
                // from this same file.
                opfFileName = ofdlg.FileName;
                histsheet.IsEditable = true;


                histsheet.Text = "Select Sheet";
                // Items and ItemsSource cannot be used together, so ItemsSource is set to null
                // before items are added by hand.
                histsheet.ItemsSource = null;


                for (int i = 0; i < sheetName.Length; i++)
                {
                    histsheet.Items.Add(sheetName[i]);
                }
                histsheet.IsEnabled = true;

            }
        }

        private void histsheet_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the sheet list for a new file fires this with no sheet selected.
            if (histsheet.SelectedItem == null) return;
            yearFormat.IsEnabled = true;
            histdataGrid1.IsEnabled = true;
            chkIsHeader.IsEnabled = true;

            // This empty table is replaced at once by the table that excelRead returns.
            variables.dt1 = new DataTable();
            variables.dt1 = functions.excelRead(opfFileName, histsheet.SelectedItem.ToString());

            if (histdataGrid1.Columns.Count > 0)
            {
                histdataGrid1.Columns.Clear();
            }

            // The grid generates its columns from the table, and the loop below needs those
            // columns to put a combo box in each header.
            histdataGrid1.ItemsSource = variables.dt1.DefaultView;
            // The combo array is sized to the column count, so the header of column i always shows
            // comb[i].
            comb = new ComboBox[variables.dt1.Columns.Count];
            // Column roles picked on an earlier sheet do not apply to this one.
            combSelTmin = -1; combSelTmax = -1; combSelRain = -1; combSelSrad = -1; combSelYears = -1;
            combSelHumid = -1; combSelWspd = -1; compSelEt = -1;


            for (int i = 0; i < variables.dt1.Columns.Count; i++)
            {
                comb[i] = new ComboBox();
                // The name carries the one-based column number, which
                // Combodatagrid_SelectionChanged parses to find the column the combo belongs to.
                comb[i].Name = "col_" + (i + 1).ToString();
                comb[i].Text = "Select Variable";

                // The item order sets the role codes: 0 None, 1 Date, 2 Tmin, 3 Tmax, 4 Rain, 5
                // Srad, 6 Humidity, 7 WindSpd, 8 ETo, which Combodatagrid_SelectionChanged reads
                // as SelectedIndex.
                comb[i].Items.Add("None");
                comb[i].Items.Add("Date");
                comb[i].Items.Add("Tmin");
                comb[i].Items.Add("Tmax");
                comb[i].Items.Add("Rain");
                comb[i].Items.Add("Srad");
                comb[i].Items.Add("Humidity");
                comb[i].Items.Add("WindSpd");
                comb[i].Items.Add("ETo");
                comb[i].Width = 60;
                comb[i].SelectionChanged += Combodatagrid_SelectionChanged;
                histdataGrid1.Columns[i].Header = comb[i];
            }
        }

        private void Combodatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            histLoadVar.IsEnabled = true;
            ComboBox cmb = (ComboBox)e.Source;

            // Turns the combo name back into a zero-based column index: "col_3" splits to "3", and
            // 3 - 1 gives column 2.
            int i = Convert.ToInt16(cmb.Name.Split('_')[1]) - 1;

            // Every choice first clears the roles that pointed at this column, so "None" leaves it
            // unmapped and a new role replaces the old one. Choosing a role does not clear its
            // previous column, so the last column picked for a role wins.
            if (combSelYears == i) combSelYears = -1;
            if (combSelTmin == i) combSelTmin = -1;
            if (combSelTmax == i) combSelTmax = -1;
            if (combSelRain == i) combSelRain = -1;
            if (combSelSrad == i) combSelSrad = -1;
            if (combSelHumid == i) combSelHumid = -1;
            if (combSelWspd == i) combSelWspd = -1;
            if (compSelEt == i) compSelEt = -1;

            // The indexes match the item order set in histsheet_SelectionChanged_1; index 0,
            // "None", sets no role.
            if (cmb.SelectedIndex == 1)
            {
                combSelYears = i;
            }
            else if (cmb.SelectedIndex == 2)
            {
                combSelTmin = i;
            }
            else if (cmb.SelectedIndex == 3)
            {
                combSelTmax = i;
            }
            else if (cmb.SelectedIndex == 4)
            {
                combSelRain = i;
            }
            else if (cmb.SelectedIndex == 5)
            {
                combSelSrad = i;
            }
            else if (cmb.SelectedIndex == 6)
            {
                combSelHumid = i;
            }
            else if (cmb.SelectedIndex == 7)
            {
                combSelWspd = i;
            }
            else if (cmb.SelectedIndex == 8)
            {
                compSelEt = i;
            }


        }

        private void histLoadVar_Click_1(object sender, RoutedEventArgs e)
        {
            // Counts how many of the seven variables have no column; each unmapped variable also
            // disables its checkbox, radio buttons and comparison controls.
            int err = 0;
            if (combSelRain == -1)
            {
                err = err + 1;
                chkRain.IsEnabled = false;
                rdRain.IsEnabled = false;
                rdRainplot.IsEnabled = false;
                rdRainIndex.IsEnabled = false;
                rdRainCom.IsEnabled = false;
            }
            if (combSelSrad == -1)
            {
                err = err + 1;
                chkSrad.IsEnabled = false;
                rdSrad.IsEnabled = false;
                rdSradplot.IsEnabled = false;
                rdSradIndex.IsEnabled = false;
                rdSradCom.IsEnabled = false;
            }
            if (combSelTmax == -1)
            {
                err = err + 1;
                chkTmax.IsEnabled = false;
                rdTmax.IsEnabled = false;
                rdTmaxplot.IsEnabled = false;
                rdTmaxIndex.IsEnabled = false;
                rdTmaxCom.IsEnabled = false;

            }
            if (combSelTmin == -1)
            {
                err = err + 1;
                chkTmin.IsEnabled = false;
                rdTmin.IsEnabled = false;
                rdTminplot.IsEnabled = false;
                rdTminIndex.IsEnabled = false;
                gbCompKnn.IsEnabled = false;
            }
            if (combSelHumid == -1)
            {
                err = err + 1;
                chkHumid.IsEnabled = false;
                rdHumid.IsEnabled = false;
                rdHumidplot.IsEnabled = false;
                rdHumiIndex.IsEnabled = false;
                rdHumidCom.IsEnabled = false;
            }
            if (combSelWspd == -1)
            {
                err = err + 1;
                chkWspd.IsEnabled = false;
                rdWspd.IsEnabled = false;
                rdWspdplot.IsEnabled = false;
                rdWindIndex.IsEnabled = false;
                rdWspdCom.IsEnabled = false;
            }

            if (compSelEt == -1)
            {
                err = err + 1;
                chkETo.IsEnabled = false;
                rdETo.IsEnabled = false;
                rdEtoplot.IsEnabled = false;
                rdEToIndex.IsEnabled = false;
                rdEtoCom.IsEnabled = false;
            }



            // Needs a date column and at least three mapped variables: with four unmapped, 7 - 4 =
            // 3 passes, and with five unmapped, 7 - 5 = 2 fails.
            if (combSelYears != -1 & (7 - err) > 2)
            {
                List<string> dtYear = new List<string>();
                List<string> tMinstr = new List<string>();
                List<string> tMaxstr = new List<string>();
                List<string> rainstr = new List<string>();
                List<string> sradstr = new List<string>();
                List<string> humidstr = new List<string>();
                List<string> wspdstr = new List<string>();
                List<string> strET = new List<string>();

                // Gathers every row of each mapped column as text, so all lists are as long as the
                // table and line up row by row with dtYear.
                for (int i = 0; i < variables.dt1.Rows.Count; i++)
                {
                    if (combSelYears != -1) dtYear.Add(variables.dt1.Rows[i][combSelYears].ToString());
                    if (combSelTmin != -1) tMinstr.Add(variables.dt1.Rows[i][combSelTmin].ToString());
                    if (combSelTmax != -1) tMaxstr.Add(variables.dt1.Rows[i][combSelTmax].ToString());
                    if (combSelRain != -1) rainstr.Add(variables.dt1.Rows[i][combSelRain].ToString());
                    if (combSelSrad != -1) sradstr.Add(variables.dt1.Rows[i][combSelSrad].ToString());
                    if (combSelHumid != -1) humidstr.Add(variables.dt1.Rows[i][combSelHumid].ToString());
                    if (combSelWspd != -1) wspdstr.Add(variables.dt1.Rows[i][combSelWspd].ToString());
                    if (compSelEt != -1) strET.Add(variables.dt1.Rows[i][compSelEt].ToString());
                }
                string format = "";

                // The index of the yearFormat selection picks the date pattern passed to
                // convArray_string; any index outside 0 to 8 leaves the pattern empty.
                if (yearFormat.SelectedIndex == 0)
                {
                    format = "yyyy";
                }
                else if (yearFormat.SelectedIndex == 1)
                {
                    format = "yy";
                }
                else if (yearFormat.SelectedIndex == 2)
                {
                    format = "yyyyddd";
                }
                else if (yearFormat.SelectedIndex == 3)
                {
                    format = "yyddd";
                }
                else if (yearFormat.SelectedIndex == 4)
                {
                    format = "MM/dd/yyyy";
                }
                else if (yearFormat.SelectedIndex == 5)
                {
                    format = "MM/dd/yy";
                }
                else if (yearFormat.SelectedIndex == 6)
                {
                    format = "dd/MM/yyyy";
                }
                else if (yearFormat.SelectedIndex == 7)
                {
                    format = "dd/MM/yy";
                }
                else if (yearFormat.SelectedIndex == 8)
                {
                    format = "yyyyMMdd";
                }



                // Parses the date column with the chosen pattern; the header flag tells the
                // converter whether the first row is a header.
                DateTime[] dates = convArray_string(dtYear.ToArray(), "Years", format, histdataGrid1, chkIsHeader.IsChecked.Value);

                double[] MinT = new double[] { };
                double[] MaxT = new double[] { };
                double[] Ranf = new double[] { };
                double[] Srd = new double[] { };
                double[] Hud = new double[] { };
                double[] Wnd = new double[] { };
                double[] ET = new double[] { };

                // Only mapped variables are converted, each checked against the parsed dates; an
                // unmapped variable keeps its empty array.
                if (tMinstr.Count > 0) MinT = convArray_double(tMinstr.ToArray(), "Tmin", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (tMaxstr.Count > 0) MaxT = convArray_double(tMaxstr.ToArray(), "Tmax", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (rainstr.Count > 0) Ranf = convArray_double(rainstr.ToArray(), "Rain", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (sradstr.Count > 0) Srd = convArray_double(sradstr.ToArray(), "Srad", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (humidstr.Count > 0) Hud = convArray_double(humidstr.ToArray(), "Humid", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (wspdstr.Count > 0) Wnd = convArray_double(wspdstr.ToArray(), "Wind Spead", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                if (strET.Count > 0) ET = convArray_double(strET.ToArray(), "ETo", dates, histdataGrid1, chkIsHeader.IsChecked.Value);
                int[] Days = new int[] { };
                Array.Resize(ref Days, dates.Length);
                variables.dates = dates;

                // One slot for every calendar year from the earliest to the latest date: dates
                // from 1990 to 2000 give 11 slots.
                int minyear = dates.Min().Year; int maxyear = dates.Max().Year;
                int yearLength = maxyear - minyear + 1;

                if (sradstr.Count > 0)
                {
                    // Only the first year's array is made here; the loop below makes each later
                    // year's array when its first row is reached, so a year with no rows keeps a
                    // null slot.
                    variables.Srad = new double[yearLength][];
                    variables.Srad[0] = new double[365];
                }
                if (rainstr.Count > 0)
                {
                    variables.Rain = new double[yearLength][];
                    variables.Rain[0] = new double[365];
                }
                if (tMaxstr.Count > 0)
                {
                    variables.Tmax = new double[yearLength][];
                    variables.Tmax[0] = new double[365];
                }
                if (tMinstr.Count > 0)
                {
                    variables.Tmin = new double[yearLength][];
                    variables.Tmin[0] = new double[365];
                }
                if (humidstr.Count > 0)
                {
                    variables.Humid = new double[yearLength][];
                    variables.Humid[0] = new double[365];
                }
                if (wspdstr.Count > 0)
                {
                    variables.Wspd = new double[yearLength][];
                    variables.Wspd[0] = new double[365];
                }
                if (strET.Count > 0)
                {
                    variables.ETo = new double[yearLength][];
                    variables.ETo[0] = new double[365];
                }

                // j is the day slot inside the current year, and it goes back to 0 each time the
                // year changes.
                int curryear = dates[0].Year; int j = 0;
                for (int i = 0; i < dates.Length; i++)
                {
                    // A change of year is judged against the row before, so rows must come grouped
                    // by year; a year that shows up again after another gets a new array, and its
                    // earlier values are lost.
                    if (curryear != dates[i].Year)
                    {
                        curryear = dates[i].Year;
                        if (sradstr.Count > 0) variables.Srad[curryear - minyear] = new double[365];
                        if (rainstr.Count > 0) variables.Rain[curryear - minyear] = new double[365];
                        if (tMaxstr.Count > 0) variables.Tmax[curryear - minyear] = new double[365];
                        if (tMinstr.Count > 0) variables.Tmin[curryear - minyear] = new double[365];
                        if (humidstr.Count > 0) variables.Humid[curryear - minyear] = new double[365];
                        if (wspdstr.Count > 0) variables.Wspd[curryear - minyear] = new double[365];
                        if (strET.Count > 0) variables.ETo[curryear - minyear] = new double[365];
                        j = 0;
                    }
                    // Each year keeps at most 365 values: in a leap year the 366th row is skipped,
                    // and any row after it in that year is skipped too.
                    if (j == 365) continue;
                    // Values go into slots in row order, not by calendar day, so the j-th row of a
                    // year lands in slot j.
                    if (sradstr.Count > 0) variables.Srad[curryear - minyear][j] = Srd[i];
                    if (rainstr.Count > 0) variables.Rain[curryear - minyear][j] = Ranf[i];
                    if (tMaxstr.Count > 0) variables.Tmax[curryear - minyear][j] = MaxT[i];
                    if (tMinstr.Count > 0) variables.Tmin[curryear - minyear][j] = MinT[i];
                    if (humidstr.Count > 0) variables.Humid[curryear - minyear][j] = Hud[i];
                    if (wspdstr.Count > 0) variables.Wspd[curryear - minyear][j] = Wnd[i];
                    if (strET.Count > 0) variables.ETo[curryear - minyear][j] = ET[i];
                    j++;
                }

                // The historical range comes from the first and last rows, not from the smallest
                // and largest dates.
                variables.stHist = dates[0].Year;
                variables.enHist = dates[dates.Length - 1].Year;

                // Baseline start and end, and future start, list every historical year.
                for (int i = variables.stHist; i <= variables.enHist; i++)
                {
                    stBase.Items.Add(i);
                    enBase.Items.Add(i);
                    stFut.Items.Add(i);
                }
                // Dropping the first year makes the future start one year later: with history from
                // 1990 to 2000, stFut lists 1991 to 2000.
                stFut.Items.Remove(stFut.Items[0]);
                // Future end runs from the last historical year through 2100.
                for (int i = variables.enHist; i <= 2100; i++) enFut.Items.Add(i);

                stBase.SelectedIndex = 0;
                stFut.SelectedIndex = 0;


                // Chooses the last item of each end list: with enHist 2000, enBase gets index 10
                // and enFut index 100, which is 2100.
                enBase.SelectedIndex = variables.enHist - variables.stHist;
                enFut.SelectedIndex = 2100 - variables.enHist;

                // Once loading succeeds, the input controls are locked and the frequency and
                // variable groups are opened.
                histsheet.IsEnabled = false;
                histLoadVar.IsEnabled = false;
                yearFormat.IsEnabled = false;
                histdataGrid1.IsEnabled = false;
                System.Windows.MessageBox.Show("Data loaded");
                gbFerq.IsEnabled = true;
                gbVar.IsEnabled = true;
                openFile.IsEnabled = false;
            }
            else
            {
                System.Windows.MessageBox.Show("You Should Select atleast tree Variabels and Date column.", "Warning");
            }

        }

        private void sortDG(System.Windows.Controls.DataGrid dg)
        {
            // Widens the row headers and names each column Day1, Day2 and so on, by position.
            dg.RowHeaderWidth = 40;
            for (int j = 0; j < dg.Columns.Count; j++)
            {
                dg.Columns[j].Header = "Day" + (j + 1).ToString();
            }
        }

        /// <summary>
        /// Copies rows st through en of a two-dimensional array into a new array of en - st + 1
        /// rows. For st 2 and en 5 the output has four rows and rows 2 to 5 are copied.
        /// </summary>
        private T[,] trimArray<T>(T[,] input, int st, int en)
        {
            // The output keeps every column of the input; only the rows from st to en, inclusive,
            // are taken.
            T[,] output = new T[en - st + 1, input.GetLength(1)];
            for (int i = st; i <= en; i++)
            {
                for (int j = 0; j < input.GetLength(1); j++)
                    output[i - st, j] = input[i, j];
            }
            return output;
        }
    }
}
