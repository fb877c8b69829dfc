/*
 * Closes the window it is attached to when the key held in CloseKey is pressed. OnAttached hooks
 * the window's PreviewKeyDown, so the key is checked before the focused child control handles it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace FakturaMVVM.Behaviors
{
    public class CloseWindowByKey : Behavior<Window>
    {
        public Key CloseKey { get; set; }

        protected override void OnAttached()
        {
            var associatedObject = AssociatedObject;

            if(associatedObject != null)
            {
                associatedObject.PreviewKeyDown += Window_PreviewKeyDown;
            }
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var win = (Window)sender;
            if (e.Key == CloseKey)
            {
                win.Close();
            }
        }


    }
}
