namespace DrabeNia.Services
{
    using System;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using DrabeNia.Properties;

    /// <summary>
    /// Server for managing message windows.
    /// </summary>
    public class MessageService : IMessageService
    {
        #region Members
        /// <summary>
        /// Shows exception message.
        /// </summary>
        /// <param name="ex">Exception</param>
        public void ShowExceptionMessage(Exception ex)
        {
            // Only the outer and the first inner message are shown, and deeper inner exceptions
            // are left out; ex must not be null.
            var sb = new StringBuilder();
            sb.Append(string.Format("Application error: {0}", ex.Message));
            // The inner line is skipped when the inner message is empty, to avoid a bare "Inner
            // Exception:" label.
            if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
            {
                sb.Append(string.Format("{0}Inner Exception: {1}", Environment.NewLine, ex.InnerException.Message));
            }
            
            // Hand shows the same icon as Error, so this box looks the same as ShowErrorMessage
            // but has a fixed English caption.
            MessageBox.Show(sb.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Shows question message.
        /// </summary>
        /// <param name="message">Message text</param>
        /// <returns>Need to do operation</returns>
        public bool ShowQuestionMessage(string message)
        {
            MessageBoxResult result =
                MessageBox.Show(message,
                                Resources.Message,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question);
            // Any answer but Yes, including closing the box, counts as false.
            if (result == MessageBoxResult.Yes)
                return true;
            return false;
        }

        /// <summary>
        /// Shows information message.
        /// </summary>
        /// <param name="message">Message text</param>
        public void ShowInformationMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Shows error message. 
        /// </summary>
        /// <param name="message">Message text</param>
        public void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows stop message.
        /// </summary>
        /// <param name="message">Message text</param>
        public void ShowStopMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Shows warning message.
        /// </summary>
        /// <param name="message">Message text</param>
        /// <returns>Need to do operation</returns>
        public bool ShowWarningMessage(string message)
        {
            MessageBoxResult result =
                MessageBox.Show(message,
                                Resources.Message,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning);
            // As with the question message, closing the box without choosing Yes returns false.
            if (result == MessageBoxResult.Yes)
                return true;
            return false;
        }

        /// <summary>
        /// Shows image message.
        /// </summary>
        /// <param name="caption">Caption</param>
        /// <param name="message">Message text</param>
        /// <param name="imageSource">Image source</param>
        public void ShowImageMessage(string caption, string message, ImageSource imageSource)
        {
            Xceed.Wpf.Toolkit.MessageBox msgBox = new Xceed.Wpf.Toolkit.MessageBox();
            // Without an image the toolkit's default image is kept.
            if (null != imageSource)
            {
                msgBox.ImageSource = imageSource;
            }
            ((Xceed.Wpf.Toolkit.Primitives.WindowControl)msgBox).Caption = caption;
            msgBox.Text = message;
            // Blocks until the user closes the box; the result is not returned.
            msgBox.ShowDialog();
        }
        #endregion
    }
}
