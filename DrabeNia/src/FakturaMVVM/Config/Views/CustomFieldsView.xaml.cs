/*
 * Code-behind for the custom fields settings list. Save delegates to the DataContext, which must
 * implement IConfigSave.
 */
using FakturaMVVM.Config.ViewModels;
using FakturaMVVM.Interfaces;
using System.Windows.Controls;

namespace FakturaMVVM.Config.Views
{
    /// <summary>
    /// Interaction logic for CustomFieldsView.xaml
    /// </summary>
    public partial class CustomFieldsView : UserControl, IConfigSave
    {
        public CustomFieldsView()
        {
            InitializeComponent();
        }

        public void Save()
        {
            ((IConfigSave)DataContext).Save();
        }
    }
}
