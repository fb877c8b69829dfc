// Stand-in for the Xceed WPF toolkit's DecimalUpDown: only the members DrabeNia uses.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box holding a decimal Value; Up and Down keys step it by Increment within Minimum and Maximum.
    /// </summary>
    public class DecimalUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal?), typeof(DecimalUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(decimal?), typeof(DecimalUpDown), new PropertyMetadata(null));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(decimal?), typeof(DecimalUpDown), new PropertyMetadata(null));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(decimal?), typeof(DecimalUpDown), new PropertyMetadata((decimal?)1m));

        private bool updatingText;

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal? Minimum
        {
            get { return (decimal?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public decimal? Maximum
        {
            get { return (decimal?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public decimal? Increment
        {
            get { return (decimal?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (DecimalUpDown)d;
            var value = (decimal?)baseValue;
            if (value.HasValue && upDown.Minimum.HasValue && value < upDown.Minimum)
            {
                return upDown.Minimum;
            }

            if (value.HasValue && upDown.Maximum.HasValue && value > upDown.Maximum)
            {
                return upDown.Maximum;
            }

            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (DecimalUpDown)d;
            if (upDown.updatingText)
            {
                return;
            }

            upDown.updatingText = true;
            var value = (decimal?)e.NewValue;
            upDown.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            upDown.updatingText = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (updatingText)
            {
                return;
            }

            updatingText = true;
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
            }
            else if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal parsed))
            {
                Value = parsed;
            }

            updatingText = false;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Shows the kept Value again, dropping any text that did not parse or was clamped.
            updatingText = true;
            Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            updatingText = false;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // In this stub, Up and Down step the value even when the box is read-only. The toolkit
            // spins only when AllowSpin is on and the control is not read-only.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                decimal step = Increment ?? 1m;
                decimal current = Value ?? 0m;
                Value = e.Key == Key.Up ? current + step : current - step;
                SelectAll();
                e.Handled = true;
                return;
            }

            base.OnPreviewKeyDown(e);
        }
    }
}
