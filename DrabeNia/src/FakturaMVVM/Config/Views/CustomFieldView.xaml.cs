/*
 * A user control for a single custom field that exposes three dependency properties for XAML
 * binding: the field name, whether the field is used and whether it appears on the invoice. Apart
 * from loading its XAML it has no logic of its own.
 */
using FakturaMVVM.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FakturaMVVM.Config.Views
{
    /// <summary>
    /// Interaction logic for CustomFieldView.xaml
    /// </summary>
    public partial class CustomFieldView : UserControl
    {
        #region Dependency properties

        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName",
            typeof(string), typeof(CustomFieldView), new FrameworkPropertyMetadata(string.Empty));

        public string FieldName
        {
            // The default is an empty string, so the getter returns "" when the property is unset.
            // A value explicitly set to null would make ToString throw NullReferenceException.
            get { return GetValue(FieldNameProperty).ToString(); }
            set { SetValue(FieldNameProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is false.
        /// </summary>
        public static readonly DependencyProperty UseThisFieldProperty = DependencyProperty.Register("UseThisField",
            typeof(Boolean), typeof(CustomFieldView));

        public Boolean UseThisField
        {
            get { return (Boolean)GetValue(UseThisFieldProperty); }
            set { SetValue(UseThisFieldProperty, value); }
        }

        /// <summary>
        /// Also registered without metadata, so it defaults to false.
        /// </summary>
        public static readonly DependencyProperty ShowOnInvoiceProperty = DependencyProperty.Register("ShowOnInvoice",
            typeof(Boolean), typeof(CustomFieldView));

        public Boolean ShowOnInvoice
        {
            get { return (Boolean)GetValue(ShowOnInvoiceProperty); }
            set { SetValue(ShowOnInvoiceProperty, value); }
        }

        #endregion
        public CustomFieldView()
        {
            InitializeComponent();
        }

    }
}
