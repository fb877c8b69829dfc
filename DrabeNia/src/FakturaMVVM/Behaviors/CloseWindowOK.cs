/*
 * When the bound button is clicked, this behavior runs the bound command, if one is set, with its
 * parameter. It then closes the window the behavior is attached to with a dialog result of true.
 * Assigning ButtonOK calls CloseButton, which moves the click handler from the previous button to
 * the new one.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace FakturaMVVM.Behaviors
{
	public class CloseWindowOK : Behavior<Window>
	{
		public static readonly DependencyProperty ButtonProperty =DependencyProperty.Register("ButtonOK", typeof(Button), typeof(CloseWindowOK), new PropertyMetadata(null, CloseButton));

		public static readonly DependencyProperty CommandProperty =DependencyProperty.Register("Command", typeof(ICommand), typeof(CloseWindowOK));

		public static readonly DependencyProperty CommandParameterProperty =DependencyProperty.Register("CommandParameter", typeof(object), typeof(CloseWindowOK));

		public Button ButtonOK
		{
			get { return (Button)GetValue(ButtonProperty); }
			set { SetValue(ButtonProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public static void CloseButton(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The window is read when the button is assigned, and the handler closes that window.
			Window window = (d as CloseWindowOK).AssociatedObject;
			RoutedEventHandler handler = (sender, _e) =>	
			{
				ICommand command = (d as CloseWindowOK).Command;
				object param = (d as CloseWindowOK).CommandParameter;
				if(command != null)
					command.Execute(param);

				// A true DialogResult makes ShowDialog on this window return true, which is what
				// OpenDocumentDetail.Show checks before writing anything.
				window.DialogResult = true;
				window.Close();
			};
			
			if(e.OldValue != null)
				((Button)e.OldValue).Click -= handler;

			if(e.NewValue != null)
				((Button)e.NewValue).Click += handler;
		}
	}
}
