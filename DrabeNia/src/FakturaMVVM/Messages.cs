/*
 * Static wrappers over modal WPF message boxes, so callers show errors, information and yes/no
 * prompts in one style, titled with the localized Message resource.
 */
using FakturaMVVM.Properties;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace FakturaMVVM
{
    public class Messages
    {
        public static void ShowExceptionMessage(Exception ex)
        {
            StringBuilder exceptionMesage = new StringBuilder();
            // Only the top exception's message and the first inner exception's message are shown;
            // deeper inner exceptions are left out.
            exceptionMesage.Append(string.Format("Application error: {0}", ex.Message));
            if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
            {
                exceptionMesage.Append(string.Format("{0}Inner Exception: {1}", Environment.NewLine, ex.InnerException.Message));
            }

            MessageBox.Show(exceptionMesage.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static bool ShowQuestionMessage(string message)
        {
            // Returns true only when the user picks Yes; No or closing the box gives false.
            if (MessageBox.Show(message, Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void ShowInformationMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowStopMessage(string message)
        {
            // Shows the same box as ShowErrorMessage.
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static bool ShowWarningMessage(string message)
        {
            // Same as ShowQuestionMessage but with a warning icon, for confirming risky actions.
            if (MessageBox.Show(message, Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
