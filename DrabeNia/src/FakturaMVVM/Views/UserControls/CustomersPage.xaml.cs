/*
 * Customer list user control that takes on WPF's Selector.SelectedItem dependency property, so its
 * SelectedItem can be bound the same way as a list control's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace FakturaMVVM.Views.UserControls
{
    /// <summary>
    /// Interaction logic for CustomersPage.xaml
    /// </summary>
    public partial class CustomersPage : UserControl 
    {
        /// <summary>
        /// AddOwner reuses the existing Selector property identifier instead of registering a new
        /// property under this type.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty
        = Selector.SelectedItemProperty.AddOwner(typeof(CustomersPage));
        
        public CustomersPage()
        {
            InitializeComponent();
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }        

    }//end of class
}
