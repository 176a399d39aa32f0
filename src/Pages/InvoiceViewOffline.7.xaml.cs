using System.Windows;

namespace VellaZa.Pages
{
    public partial class InvoiceViewOffline : Window
    {
    }
}
