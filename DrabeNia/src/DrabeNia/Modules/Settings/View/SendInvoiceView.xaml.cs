using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    /// <summary>
    /// Interaction logic for SendInvoiceView.xaml
    /// </summary>
    public partial class SendInvoiceView : UserControl
    {
        public SendInvoiceView()
        {
            // Builds the layout declared in the XAML; this view adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
