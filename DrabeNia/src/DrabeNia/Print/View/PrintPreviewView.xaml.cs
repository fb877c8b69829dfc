namespace DrabeNia.Print.View
{
    /// <summary>
    /// Interaction logic for PrintPreviewView.xaml
    /// </summary>
    public partial class PrintPreviewView
    {
        /// <summary>
        /// Hosts the DocumentViewer used to preview the document.
        /// </summary>
        public PrintPreviewView()
        {
            InitializeComponent();
        }
    }
}
