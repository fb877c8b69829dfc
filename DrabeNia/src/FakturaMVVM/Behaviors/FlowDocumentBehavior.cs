/*
 * Provides an attached FlowDocument property that can be set or bound on any element. When the
 * value changes, AttachFlowDocument runs through the property metadata and installs the document
 * as the content if the element is a RichTextBox. On other element types the value is only stored.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace FakturaMVVM.Behaviors
{
    public static class FlowDocumentBehavior
    {
        public static readonly DependencyProperty FlowDocumentProperty =
            DependencyProperty.RegisterAttached("FlowDocument",
                                                typeof(FlowDocument),
                                                typeof(FlowDocumentBehavior),
                                                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(AttachFlowDocument)));

        public static FlowDocument GetFlowDocument(DependencyObject d)
        {
            return (FlowDocument)d.GetValue(FlowDocumentProperty);
        }

        public static void SetFlowDocument(DependencyObject d, FlowDocument value)
        {
            d.SetValue(FlowDocumentProperty, value);
        }

        private static void AttachFlowDocument(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _flowDocument = e.NewValue;

            if(d is RichTextBox)
            {
                var _rt = (d as RichTextBox);
                _rt.Document = (FlowDocument)_flowDocument;
                // Gives the newly installed document a minimum page width of 250
                // device-independent units.
                _rt.Document.MinPageWidth = 250;

            }
        }
    }
}
