using System.Windows;
using System.Net.Http;


namespace Zenremex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
