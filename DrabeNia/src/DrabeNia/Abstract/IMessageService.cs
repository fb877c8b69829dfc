/*
 * Shows exception, information, error, stop and warning messages. The question and warning calls
 * return the user's answer as a bool.
 */
using System;

namespace DrabeNia.Abstract
{
    public interface IMessageService
    {
        void ShowExceptionMessage(Exception ex);

        bool ShowQuestionMessage(string message);

        void ShowInformationMessage(string message);

        void ShowErrorMessage(string message);

        void ShowStopMessage(string message);

        bool ShowWarningMessage(string message);
    }
}
