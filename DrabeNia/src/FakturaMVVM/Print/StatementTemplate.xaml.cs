/*
 * Window holding a print layout, exposed through IFlowDocument so callers get both its
 * XAML-declared flow document and the window itself.
 */
using FakturaMVVM.Interfaces;
using System.Windows;

namespace FakturaMVVM.Print
{
    /// <summary>
    /// Interaction logic for StatementTemplate.xaml
    /// </summary>
    public partial class StatementTemplate : Window, IFlowDocument
    {
        public StatementTemplate()
        {
            InitializeComponent();
        }
        public System.Windows.Documents.FlowDocument FlowDocument
        {
            // The flowDocument element is set by InitializeComponent, which the constructor runs
            // first.
            get { return this.flowDocument; }
        }
        public Window View
        {
            get { return this; }
        }
    }
}
