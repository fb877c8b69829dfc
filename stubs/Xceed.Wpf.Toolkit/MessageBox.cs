// Stand-in for the Xceed WPF toolkit's MessageBox: only the members DrabeNia uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A message box with an optional image, shown as a modal WPF window with an OK button.
    /// </summary>
    public class MessageBox : WindowControl
    {
        /// <summary>
        /// Text and ImageSource are plain CLR properties in this stub, so they take no binding or
        /// style. In the toolkit's MessageBox they are dependency properties.
        /// </summary>
        public ImageSource ImageSource { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Shows the box modally; returns true when it was closed with OK.
        /// </summary>
        public bool? ShowDialog()
        {
            var window = new Window
            {
                Title = Caption,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };

            var owner = Application.Current?.MainWindow;
            if (owner != null && owner.IsLoaded)
            {
                window.Owner = owner;
            }

            var body = new DockPanel { Margin = new Thickness(12) };

            var okButton = new Button
            {
                Content = "OK",
                MinWidth = 75,
                Margin = new Thickness(0, 12, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Right,
                IsDefault = true
            };
            okButton.Click += (sender, e) => window.DialogResult = true;
            DockPanel.SetDock(okButton, Dock.Bottom);
            body.Children.Add(okButton);

            if (ImageSource != null)
            {
                var image = new Image
                {
                    Source = ImageSource,
                    MaxWidth = 128,
                    MaxHeight = 128,
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Top
                };
                DockPanel.SetDock(image, Dock.Left);
                body.Children.Add(image);
            }

            body.Children.Add(new TextBlock
            {
                Text = Text,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 400,
                VerticalAlignment = VerticalAlignment.Center
            });

            window.Content = body;
            return window.ShowDialog() == true;
        }
    }
}
