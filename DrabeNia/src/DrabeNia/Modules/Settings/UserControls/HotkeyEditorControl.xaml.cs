using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.UserControls
{
    /// <summary>
    /// Interaction logic for HotkeyEditorControl.xaml
    /// </summary>
    public partial class HotkeyEditorControl : UserControl
    {
        /// <summary>
        /// Two-way by default so a binding gets the captured key back without setting the mode.
        /// </summary>
        public static readonly DependencyProperty HotkeyProperty = DependencyProperty.Register("Hotkey", typeof(Hotkey), typeof(HotkeyEditorControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Hotkey Hotkey { get => (Hotkey)GetValue(HotkeyProperty); set => SetValue(HotkeyProperty, value); }

        public HotkeyEditorControl()
        {
            InitializeComponent();
        }

        private void HotkeyTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is swallowed, so the text box never takes typed text and shows only the
            // bound hotkey.
            e.Handled = true;

            var modifiers = Keyboard.Modifiers;
            var key = e.Key;

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            if (key == Key.System)
                key = e.SystemKey;

            // Delete with no modifier, Backspace or Escape clears the hotkey; Backspace and Escape
            // clear it even with modifiers held. A cleared hotkey is Key.None, which the keyboard
            // page saves as "None".
            if ((modifiers == ModifierKeys.None && key == Key.Delete) 
                || key == Key.Back
                || key == Key.Escape)
            {
                Hotkey = new Hotkey(Key.None, ModifierKeys.None);
                return;
            }   

            // A lone modifier or similar key keeps the current hotkey, so the user can hold
            // modifiers before pressing the main key.
            if (key == Key.LeftCtrl
                || key == Key.RightCtrl
                || key == Key.LeftAlt
                || key == Key.RightAlt
                || key == Key.LeftShift
                || key == Key.RightShift
                || key == Key.LWin
                || key == Key.RWin
                || key == Key.Clear
                || key == Key.OemClear
                || key == Key.Apps)
                return;

            Hotkey = new Hotkey(key, modifiers);
        }
    }
}
