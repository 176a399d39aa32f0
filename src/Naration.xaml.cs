/*
 * Shows a narration window whose list is filled with ten placeholder rows, numbered one to ten,
 * each with fixed item and narration text.
 */
using System.Collections.Generic;
using System.Windows;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Naration.xaml
    /// </summary>
    public partial class Naration : Window
    {
        /// <summary>
        /// Bound to lstdata as its items source.
        /// </summary>
        List<User> mData = new List<User>();
        public Naration()
        {
            InitializeComponent();
            for (int i = 1; i <= 10; i++)
            {
                User u = new User();
                u.Sr = i;
                u.ItemName = "Item Name";
                u.Narration = "Narration";
                mData.Add(u);
            }
            lstdata.ItemsSource = null;
            lstdata.ItemsSource = mData;
        }
    }
}
