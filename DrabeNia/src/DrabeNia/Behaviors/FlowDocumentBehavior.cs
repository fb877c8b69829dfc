/*
 * Provides an attached FlowDocument property whose change callback puts the assigned document into
 * a RichTextBox's Document, so a document can be set or bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DrabeNia.Behaviors
{
    public static class FlowDocumentBehavior
    {
        /// <summary>
        ///     FlowDocument Property for RichTextBox Attached DependencyProperty
        /// </summary>
        public static readonly DependencyProperty FlowDocumentProperty =
            DependencyProperty.RegisterAttached("FlowDocument", typeof(FlowDocument), typeof(FlowDocumentBehavior), new FrameworkPropertyMetadata(null, AttachFlowDocument));

        /// <summary>
        ///     Get FlowDocument Property
        /// </summary>
        public static FlowDocument GetFlowDocument(DependencyObject d) {
            return (FlowDocument)d.GetValue(FlowDocumentProperty);
        }

        /// <summary>
        ///     Set FlowDocument Property
        /// </summary>
        public static void SetFlowDocument(DependencyObject d, FlowDocument value) {
            d.SetValue(FlowDocumentProperty, value);
        }

        /// <summary>
        /// Registered as the property's change callback, so it runs each time a different
        /// FlowDocument is set on an element.
        /// </summary>
        private static void AttachFlowDocument(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var newDocument = e.NewValue;

            // Only a RichTextBox target with a non-null new value is handled; clearing the
            // property to null, or setting it on any other element, leaves the current document as
            // it was.
            if (d is RichTextBox richTextBox && newDocument != null) {
                richTextBox.Document = (FlowDocument)newDocument;
                // The minimum page width is set after assignment, so every document that arrives
                // through this property gets it.
                richTextBox.Document.MinPageWidth = 250;
            }
        }
    }
}
