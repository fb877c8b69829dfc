/*
 * Code-behind for the currency settings page; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class CurrencySettingsView : UserControl
    {
        public CurrencySettingsView()
        {
            InitializeComponent();
        }

    }
}
