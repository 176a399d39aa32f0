using Microsoft.Win32;
using System.Windows;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
