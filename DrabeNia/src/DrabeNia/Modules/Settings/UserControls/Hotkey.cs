/*
 * Immutable pair of a key and its modifier text, whose ToString renders it for display, such as
 * "Ctrl + S" for Control with S.
 */
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.UserControls
{
    public class Hotkey
    {
        public Key Key { get; }

        public string Modifiers { get; }       

        public Hotkey(Key key, ModifierKeys modifiers)
        {
            Key = key;
            // None is kept as an empty string, so ToString prints the key alone.
            if (modifiers == ModifierKeys.None)
                Modifiers = "";
            else
                Modifiers = modifiers.ToString();
        }

        public override string ToString()
        {
            var text = new System.Text.StringBuilder();

            // Only a single modifier is rendered; a combined value such as "Control, Shift"
            // matches no branch, so only the key is printed.
            if(Modifiers == "Control")
                text.Append("Ctrl + ");
            if (Modifiers == "Shift")
                text.Append("Shift + ");
            if (Modifiers == "Alt")
                text.Append("Alt + ");
            if (Modifiers == "Windows")
                text.Append("Win + ");
            text.Append(Key);
            return text.ToString();
        }
    }
}
