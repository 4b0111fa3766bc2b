/*
 * Main window that opens a ParametrageTranscription dialog when its button is clicked.
 */
using System.Windows;

namespace Zenremex
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ButtonParametrage_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner ties the dialog to this window, and ShowDialog blocks until it closes.
            new ParametrageTranscription { Owner = this }.ShowDialog();
        }
    }
}
