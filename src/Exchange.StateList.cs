/*
 * Lets the user pick a state from a popup list by keyboard or mouse. The search box's text changes
 * refill the list, Down moves focus into it, and typing or pressing Up on the first row returns
 * focus to the box. Choosing a row copies that state into txtsate, closes the popup, restores the
 * window and moves on to txtpincode. The isselectedState flag makes one text change skip the
 * refill.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : Window
    {

        private void txtbx_KeyDownStateSearch(object sender, KeyEventArgs e)
        {
            // Down is ignored when the list is empty; otherwise focus starts on the first row.
            if (e.Key == Key.Down && lststatelst.Items.Count > 0)
            {
                lststatelst.SelectedIndex = 0;
                lststatelst.Focus();
            }
        }
        private void textBox_TextChangedState(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The flag skips exactly one refill and is then cleared, so the next text change
                // filters again.
                if (!isselectedState)
                {
                    FillStateList();
                }
                isselectedState = false;


            }
            catch (Exception ex)
            {

            }
        }

        private void ListViewItem_PreviewKeyDownSearchState(object sender, KeyEventArgs e)
        {
            // Any key other than arrows or Return sends focus back to the search box, so typing
            // continues there.
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {

                txtsearchdstate.Focus();
                return;
            }
            if (lststatelst.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtsearchdstate.Focus();
            }
        }

        private void lvItems_SelectionChangedState(object sender, MouseButtonEventArgs e)
        {
            SelectState();
        }

        private void SelectState()
        {
            try
            {
                int index = lststatelst.SelectedIndex;
                // A SelectedIndex of -1 or one beyond lstStateList is skipped, because the state
                // is read from lstStateList by position.
                if (index >= 0 && lstStateList.Count > index)
                {
                    txtsate.Text = lstStateList[index].State;
                    this.IsHitTestVisible = true;
                    this.Opacity = 1;

                    popState.IsOpen = false;
                    // txtsate has no text-changed handler, so nothing uses the flag until the
                    // search box changes; OpenStatePopUp clears it, so a new search filters from
                    // its first keystroke.
                    isselectedState = true;
                    txtpincode.Focus();


                }
                // The list is emptied even when no valid row was selected.
                lststatelst.ItemsSource = null;

            }
            catch (Exception ex)
            {

            }

        }
    }
}
