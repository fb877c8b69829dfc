using System.Windows.Controls;

namespace DrabeNia.Modules.Reports.View;

/// <summary>
/// Interaction logic for ReportModuleView.xaml
/// </summary>
public partial class ReportModuleView : UserControl
{
    public ReportModuleView ()
    {
        // Builds the named controls declared in ReportModuleView.xaml; they are null before this
        // call.
        InitializeComponent ();
    }
}
