/*
 * Product list user control that takes on WPF's Selector.SelectedItem dependency property, letting
 * bindings read and write the current selection through SelectedItem.
 */
using FakturaMVVM.ViewModel;
using System.Windows.Controls;

namespace FakturaMVVM.Views.UserControls
{
	/// <summary>
	/// Interaction logic for ProductsPage.xaml
	/// </summary>
	public partial class ProductsPage : UserControl
    {
        public static readonly System.Windows.DependencyProperty 
            SelectedItemProperty = System.Windows.Controls.Primitives.Selector.SelectedItemProperty.AddOwner(typeof(ProductsPage));
        
        public ProductsPage()
		{
			this.InitializeComponent();            
        }        
        /// <summary>
        /// GetValue and SetValue route this through the dependency property system, so bindings and
        /// change notification work without a backing field.
        /// </summary>
        public object SelectedItem
        {
            get 
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }        
    }
}
