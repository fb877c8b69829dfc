using System.Windows.Controls;

namespace DrabeNia.View.UserControls
{
    /// <summary>
    /// A tool bar button of the module views.
    /// </summary>
    public class GlowButtonControl : Button
    {
    }
}
