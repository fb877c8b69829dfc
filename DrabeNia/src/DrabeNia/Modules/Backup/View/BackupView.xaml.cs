using System.Windows.Controls;

namespace DrabeNia.Modules.Backup.View
{
    /// <summary>
    /// Interaction logic for BackupView.xaml
    /// </summary>
    public partial class BackupView : UserControl
    {
        /// <summary>
        /// Loads the manual and automatic backup choices defined in the XAML.
        /// </summary>
        public BackupView()
        {
            InitializeComponent();
        }
    }
}
