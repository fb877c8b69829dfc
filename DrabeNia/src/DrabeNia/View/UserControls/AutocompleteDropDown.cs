using System.Windows.Controls;

namespace DrabeNia.View.UserControls
{
    /// <summary>
    /// An editable combo box that completes the typed text from its items.
    /// </summary>
    public class AutocompleteDropDown : ComboBox
    {
        public AutocompleteDropDown()
        {
            IsEditable = true;
            IsTextSearchEnabled = true;
        }

        /// <summary>
        /// The combo box that takes the focus.
        /// </summary>
        public ComboBox comboBox => this;
    }
}
