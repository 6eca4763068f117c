/*
 * Shows the system volume serial number on load and checks a product key typed by the user. A key
 * found in the key list stored in the project resources is saved to the current user's registry
 * and the window closes; any other key clears the box. A separate helper turns a serial string
 * into a number.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Management;                     /* Win32 serial number. */
using Microsoft.Win32;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for Register.xaml
    /// </summary>
    public partial class Register: Window
    {
        public Register()
        {
            InitializeComponent();
        }

        private void register_Click_1(object sender, RoutedEventArgs e)
        {
            // Contains is a substring test on the whole resource text, so any fragment of a stored
            // key also matches, and an empty entry always would; the empty case is therefore
            // rejected first.
            bool KEY_IsExist = KNN_WG.Properties.Resources.KNNWG_Keys.Contains(textBox2.Text);
            if (textBox2.Text == "")
            {
                MessageBox.Show("Please enter your key.");
            }
            else
            {
                if (KEY_IsExist == true)
                {
                    Registry.SetValue("HKEY_CURRENT_USER\\software\\melsato", "wg", textBox2.Text);
                    MessageBox.Show("Registration was succeed.");
                    this.Close();
                }
                else
                {
                    textBox2.Text = "";
                    MessageBox.Show("Please enter correct key!");
                }
            }
        }

        private double Code(string sn)
        {
            double sn_num;

            string s = sn;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] < '0' || s[i] > '9')
                {
                    // Each non-digit becomes the character whose code is its own code divided by
                    // 19 plus 48: 'A' (65) gives 3 + 48 = 51, which is '3'.
                    int h = (s[i] / 19) + 48;
                    s = s.Remove(i, 1);
                    s = s.Insert(i, char.ConvertFromUtf32(h));
                }
            }

            sn_num = double.Parse(s);

            // 356 * 52 is 18512, so "12" yields 12 * 18512 - 10 = 222134.
            double Code_double = (sn_num * 356 * 52) - 10;
            double Code_double2 = Math.Round(Code_double);

            return Code_double2;
        }

        public string GetHDDSerialNumber(string drive)
        {
            // Both null and empty fall back to drive C.
            if (drive == "" || drive == null)
            {
                drive = "C";
            }
            // The WMI path selects the Win32_LogicalDisk whose DeviceID is the letter plus a
            // colon, e.g. C:.
            ManagementObject dsk = new ManagementObject(@"win32_logicaldisk.deviceid=""" + drive + @":""");
            dsk.Get();
            string volumeSerialNumber = dsk["VolumeSerialNumber"].ToString();
            return volumeSerialNumber;
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            textBox1.Text = GetHDDSerialNumber("");
            textBox1.IsReadOnly = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://daltanor.onfastspring.com/knnwg");
        }
    }
}
