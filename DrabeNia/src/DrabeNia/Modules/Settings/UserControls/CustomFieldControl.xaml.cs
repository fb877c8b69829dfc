/*
 * WPF user control with three dependency properties, a field name and two flags for using the
 * field and showing it on an invoice, so its XAML and its host can bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.UserControls
{
    /// <summary>
    /// Interaction logic for CustomFieldControl.xaml
    /// </summary>
    public partial class CustomFieldControl : UserControl
    {
        /// <summary>
        /// Each property is registered under its CLR property name through nameof, which lets
        /// bindings reach the value. FieldName defaults to the empty string, and the two bool
        /// properties, registered without metadata, default to false.
        /// </summary>
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(nameof(FieldName), typeof(string), typeof(CustomFieldControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty UseThisFieldProperty = DependencyProperty.Register(nameof(UseThisField), typeof(bool), typeof(CustomFieldControl));
        public static readonly DependencyProperty ShowOnInvoiceProperty = DependencyProperty.Register(nameof(ShowOnInvoice), typeof(bool), typeof(CustomFieldControl));

        public CustomFieldControl()
        {
            InitializeComponent();
        }

        public string FieldName
        {
            get { return GetValue(FieldNameProperty).ToString(); }
            set { SetValue(FieldNameProperty, value); }
        }

        public bool UseThisField
        {
            get { return (bool)GetValue(UseThisFieldProperty); }
            set { SetValue(UseThisFieldProperty, value); }
        }

        public bool ShowOnInvoice
        {
            get { return (bool)GetValue(ShowOnInvoiceProperty); }
            set { SetValue(ShowOnInvoiceProperty, value); }
        }
    }
}
