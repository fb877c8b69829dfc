/*
 * Documents user control whose only addition is a settable MainView reference, which stays null
 * until a caller assigns it.
 */
using System.Windows;
using System.Windows.Controls;


namespace FakturaMVVM.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DocumentsPage.xaml
    /// </summary>
    public partial class DocumentsPage : UserControl
    {
        public MainView mainWindow
        {
            get;
            set;
        }
        public DocumentsPage()
        {
            InitializeComponent();
        }
    }
}
