/*
 * Holds an email and activation code that the view edits through notifying properties, while the
 * IDataErrorInfo indexer reports an error for each field left empty. The register command runs
 * only when both fields have text; on success it stores the values, lets the trial service run,
 * sets Registered and closes the window, and on failure it shows an error and leaves the dialog
 * open. Days and Expired ask the trial service afresh on every read, so they reflect its current
 * count.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using DrabeNia.Services;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// Activation dialog: checks an email and activation code, stores them and lets the application
    /// run when they are valid.
    /// </summary>
    public class RegisterViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        private readonly ITrialService trialService;
        private readonly IRegisterService registerService;

        private readonly IMessageService messageService;
        private string payPalEmail, activationCode;

        public RegisterViewModel(ITrialService trialService, IRegisterService registerService, IMessageService messageService)
        {
            this.trialService = trialService;
            this.registerService = registerService;
            this.messageService = messageService;

            // Going through the setters starts both fields as empty strings rather than null,
            // which raises change notifications and keeps the command disabled at first.
            PayPalEmail = string.Empty;
            ActivationCode = string.Empty;
        }

        public bool Registered { get; set; }
        public override string DialogTitle
        {
            get { return "Product Activation"; }
            set { }
        }

        public string PayPalEmail
        {
            get { return payPalEmail; }
            set
            {
                payPalEmail = value;
                OnPropertyChanged("PayPalEmail");
            }
        }

        public string ActivationCode
        {
            get { return activationCode; }
            set
            {
                activationCode = value;
                OnPropertyChanged("ActivationCode");
            }
        }

        /// <summary>
        /// The count is turned into text on each read; once the trial is over it shows as a
        /// negative number.
        /// </summary>
        public string Days
        {
            get { return trialService.CalculateTrial().ToString(); }
        }

        /// <summary>
        /// A negative trial count means the trial is over; the service is asked again on every
        /// read.
        /// </summary>
        public bool Expired
        {
            get { return trialService.CalculateTrial() < 0; }
        }

        #region Command

        private ICommand linkButtonCommand, registerCommand;

        public ICommand LinkButtonCommand
        {
            get
            {
                // The command is built on first use and then reused; UseShellExecute hands the
                // address to the system's default handler instead of starting it as a program.
                return linkButtonCommand ?? (linkButtonCommand = new RelayCommand(param => { Process.Start(new ProcessStartInfo("http://invoicing-app.example") { UseShellExecute = true }); }));
            }
        }

        public ICommand RegisterViewCommand
        {
            get
            {
                return registerCommand ?? (registerCommand = new RelayCommand(param =>
                {
                    // Trimmed values are checked, but the untrimmed ones are what gets stored.
                    if (registerService.VerifySerial(PayPalEmail.Trim(), ActivationCode.Trim(), true))
                    {
                        // Order on success: the key is stored, the confirmation is shown, the
                        // trial service is allowed to run, and only then is the window closed.
                        registerService.AddSrialRegistryKey(PayPalEmail, activationCode);
                        messageService.ShowInformationMessage(MessageResources.Your_product_has_been_successfully_activated);
                        // Registered is set before closing so the caller can read the outcome once
                        // the dialog returns.
                        trialService.SetCanRun(true);
                        Registered = true;
                        CurrentWindowService.CloseWindow();
                    }
                    else
                        messageService.ShowErrorMessage(MessageResources.Incorect_activation_number);
                },

                                                                               param =>
                                                                               {
                                                                                   // The command stays disabled until both fields
                                                                                   // contain text, matching the indexer's empty-field
                                                                                   // errors.
                                                                                   return (!string.IsNullOrEmpty(PayPalEmail) && !string.IsNullOrEmpty(ActivationCode));
                                                                               }));
            }
        }

        #endregion

        /// <summary>
        /// Always empty, so no object-level error is reported; validation comes only from the
        /// per-field indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                // Any other property name falls through to the empty string, meaning no error.
                switch (columnName)
                {
                    case "PayPalEmail":
                        // Only null or "" counts as empty here, so an email of "  " passes this
                        // check and enables the command, yet VerifySerial then receives "" after
                        // trimming.
                        if (string.IsNullOrEmpty(payPalEmail))
                            return MessageResources.ThisFieldCanNotBeEmpty;
                        break;
                    case "ActivationCode":
                        if (string.IsNullOrEmpty(activationCode))
                            return MessageResources.ThisFieldCanNotBeEmpty;
                        break;
                }
                return string.Empty;
            }
        }
    }
}
