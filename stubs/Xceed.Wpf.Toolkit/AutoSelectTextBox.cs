// Stand-in for the Xceed WPF toolkit's AutoSelectTextBox: only the members DrabeNia uses.
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box that selects all of its text when it gets keyboard focus.
    /// </summary>
    public class AutoSelectTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A click on an unfocused box would otherwise place the caret and undo the selection.
            if (!IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
