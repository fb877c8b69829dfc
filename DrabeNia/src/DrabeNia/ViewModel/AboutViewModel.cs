using DrabeNia.Core;
using DrabeNia.Properties;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// Shows AboutView in a dialog.
    /// </summary>
    public class AboutViewModel : BaseDialogViewModel
    {
        public override string DialogTitle { get; set; } = Resources.About;
    }
}
