/*
 * Code-behind for the customer user control; its constructor only builds the content defined in
 * XAML.
 */
using System;
using System.Windows.Controls;


namespace DrabeNia.Modules.Customers.View
{
    /// <summary>
    /// Interaction logic for CustomerView.xaml
    /// </summary>
    public partial class CustomerView : UserControl
    {
        public CustomerView()
        {
            // This must run before any named XAML element is used, because it is what creates
            // them.
            this.InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }
    }
}
