/*
 * Exposes a window built from markup through IFlowDocument, handing back its flow document and the
 * window itself.
 */
using System.Windows;

namespace FakturaMVVM.Print {
    /// <summary>
    /// Interaction logic for PackingSlipTemplate.xaml
    /// </summary>
    public partial class PackingSlipTemplate : Window, Interfaces.IFlowDocument {
        public PackingSlipTemplate() {
            // Loads the markup and assigns flowDocument, so FlowDocument returns null until this
            // has run.
            InitializeComponent();
        }

        public System.Windows.Documents.FlowDocument FlowDocument {
            get { return flowDocument; }
        }

        public Window View {
            get { return this; }
        }
    }
}
