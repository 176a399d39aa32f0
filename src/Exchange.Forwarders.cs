/*
 * Each preview key or mouse handler of the Exchange window forwards its sender and event args to
 * the matching handler on a newly built MainWindow(null, 0), so all search and tagging logic runs
 * in MainWindow code. No MainWindow instance is kept between events; every call constructs its
 * own, so nothing set on one forwarding call reaches the next. The target handler only has the
 * sender and args to work from, not any state of this Exchange window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : Window
    {
        // HANDLER TO PERFORM SEARCH
        private void ListViewItem_PreviewKeyDownSearchAddress(object sender, KeyEventArgs e)
        {
            // A fresh MainWindow is constructed for this single call and then dropped when the
            // handler returns.
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewKeyDownSearchAddress(sender, e);
        }
        // HANDLER TO PERFORM SEARCH
        private void ListViewItem_PreviewKeyDownSearchAddresscmp(object sender, KeyEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewKeyDownSearchAddresscmp(sender, e);
        }
        // HANDLER TO PERFORM SEARCH
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewMouseLeftButtonDown(sender, e);
        }
        /// <summary>
        /// Forwards to MainWindow.Exchange_PreviewKeyDown, not to a ListViewItem_ method of the
        /// same name as this one.
        /// </summary>
        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Exchange_PreviewKeyDown(sender, e);
        }
        /// <summary>
        /// Same pattern as the others: new MainWindow per key event, then the employee search
        /// handler gets the original sender and args.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchEmployee(object sender, KeyEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewKeyDownSearchEmployee(sender, e);
        }
        // HANDLER TO PERFORM SEARCH
        private void ListViewItem_PreviewKeyDownTagItem(object sender, KeyEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewKeyDownTagItem(sender, e);
        }
        // HANDLER TO PERFORM SEARCH
        private void ListViewItem_PreviewKeyDownSearchState(object sender, KeyEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.ListViewItem_PreviewKeyDownSearchState(sender, e);
        }
    }
}
