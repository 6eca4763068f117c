/*
 * Dialog that returns true as its DialogResult for yes, and false for both no and cancel, so
 * callers cannot tell those two apart. The window can be dragged with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace KNN_WG
{
    /// <summary>
    /// Interaction logic for dialogExample.xaml
    /// </summary>
    public partial class dialogExample : Window
    {
        public dialogExample()
        {
            InitializeComponent();

        }

        private void mbox_yes(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only for a window opened with ShowDialog, and ShowDialog
            // returns this value.
            this.DialogResult = true;
            this.Close();
        }
        private void mbox_No(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void mbox_cancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Wrapping is turned on after loading so that long text in qua1 breaks across lines.
            qua1.TextWrapping = TextWrapping.Wrap;
        }
    }
}
