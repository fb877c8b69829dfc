/*
 * Code-behind for the credit invoice settings control. Save forwards to the DataContext, which
 * must implement IConfigSave, such as CreditInvoiceVM.
 */
using FakturaMVVM.Config.ViewModels;
using FakturaMVVM.Interfaces;
using System.Windows.Controls;
using FakturaMVVM.Properties;
using FakturaMVVM.Utils;

namespace FakturaMVVM.Config.Views
{
    /// <summary>
    /// Interaction logic for CreditInvoiceUC.xaml
    /// </summary>
    public partial class CreditInvoiceUC : UserControl, IConfigSave
    {
        public CreditInvoiceUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A DataContext that does not implement IConfigSave makes the cast throw
        /// InvalidCastException; a null one gives NullReferenceException.
        /// </summary>
        public void Save()
        {
            ((IConfigSave)DataContext).Save();
        }
    }
}
