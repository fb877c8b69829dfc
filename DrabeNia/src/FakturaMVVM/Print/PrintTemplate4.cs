/*
 * Gives IFlowDocument access to this markup-built window, exposing its flow document and returning
 * the window as View.
 */
using System.Windows;

namespace FakturaMVVM.Print {
    /// <summary>
    /// Interaction logic for PrintTemplate4.xaml
    /// </summary>
    public partial class PrintTemplate4 : Window, Interfaces.IFlowDocument {
        public PrintTemplate4() {
            // The flowDocument field returned below is assigned when this loads the markup.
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
