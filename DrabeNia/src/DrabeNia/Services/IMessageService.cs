/*
 * Shows message boxes by kind. Only the question and warning variants return a bool, and
 * ShowImageMessage also takes a caption and an image.
 */
using System;
using System.Windows.Media;

namespace DrabeNia.Services
{
    public interface IMessageService
    {
        void ShowExceptionMessage(Exception ex);
        bool ShowQuestionMessage(string message);
        void ShowInformationMessage(string message);
        void ShowErrorMessage(string message);
        void ShowStopMessage(string message);
        bool ShowWarningMessage(string message);
        void ShowImageMessage(string caption, string message, ImageSource imageSource);
    }
}
