/*
 * Backs the print dialog. It exposes the template, printer and copy-count choices and turns them
 * into commands that preview, print, save as PDF, open configuration or email the document. Every
 * output command asks the injected IPrintDocument for its selected flow document when it runs, so
 * changing SelectedTemplate first changes what gets produced. The printer choice is saved to
 * document settings on every set, while the copy count lives in the application's user settings.
 * Commands are built on first read and reused after that.
 */
namespace DrabeNia.Print.ViewModel
{
    using DrabeNia.Abstract;
    using DrabeNia.Core;
    using DrabeNia.Modules.AccessControl.ViewModel;
    using DrabeNia.Modules.Settings;
    using DrabeNia.Services;
    using Print.Model;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    public class PrintDialogViewModel : BaseDialogViewModel
    {
        private IPrintService _printService;
        private IPrintDocument printDocument;
        private IDialogService _dialogService;
        private IViewModelLocator _locator;
        private ISettings _settings;
        private ISendEmail sendEmail;
        private IMessageService _messageService;
        private ISession _session;
        /// <summary>
        /// Cached copy of the document's selected template; null means it has not been read yet.
        /// </summary>
        TemplateName selectedTemplate;
        private List<string> printers;
        private string selectedPrinterName;
        private ICommand printPreviewCommand;
        private ICommand printDocumentCommand;
        public ICommand saveToPDFCommand;
        private ICommand configurationCommand;

        public PrintDialogViewModel(IPrintService printService, IPrintDocument printDocument, IDialogService dialogService, IViewModelLocator locator, ISettings settings, ISendEmail sendEmail, IMessageService messageService, ISession session)
            : base()
        {
            _printService = printService;
            this.printDocument = printDocument;
            _dialogService = dialogService;
            _locator = locator;
            _settings = settings;
            this.sendEmail = sendEmail;
            _messageService = messageService;
            _session = session;
        }

        /// <summary>
        /// The getter seeds the cache from the document only while the cache is null, and the
        /// setter writes through to the document, so after a set both agree and the flow document
        /// used for output follows the selection.
        /// </summary>
        public TemplateName SelectedTemplate
        {
            get
            {
                if (selectedTemplate == null)
                {
                    selectedTemplate = printDocument.SelectedTemplate;
                }

                return selectedTemplate;
            }
            set
            {
                selectedTemplate = value;
                printDocument.SelectedTemplate = value;
                OnPropertyChanged("SelectedTemplate");
            }
        }

        public List<TemplateName> PrintTemplates
        {
            get { return printDocument.PrintTemplates; }
        }

        /// <summary>
        /// Reads and writes the user setting directly, without saving it or raising
        /// PropertyChanged; the print command reads the same setting, so the bound value is the
        /// copy count that gets printed.
        /// </summary>
        public int NumberOfCopies
        {
            get { return Properties.Settings.Default.NumberOfCopies; }
            set { Properties.Settings.Default.NumberOfCopies = value; }
        }

        public List<string> Printers
        {
            get
            {
                if (printers == null)
                {
                    // Copies the service's printer list once, so printers added after the first
                    // read are not seen for the life of this view model.
                    printers = new List<string>(_printService.Printers);
                }

                return printers;
            }
        }

        public string SelectedPrinterName
        {
            get
            {
                if (selectedPrinterName == null)
                {
                    // Restores the saved printer only if it is still in the list. Otherwise the
                    // result is null, and because the cache stays null, the lookup runs again on
                    // the next read.
                    selectedPrinterName = Printers.Where(x => x == _settings.DocumentSettings.SelectedPrinterName).FirstOrDefault();
                }

                return selectedPrinterName;
            }
            set
            {
                selectedPrinterName = value;
                // Each assignment saves document settings at once, so the choice persists even if
                // the dialog is then cancelled.
                _settings.DocumentSettings.SelectedPrinterName = selectedPrinterName;
                _settings.DocumentSettings.Save();
            }
        }

        public Visibility ShowLogo
        {
            get
            {
                if (printDocument.ShowLogo)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public ICommand PrintPreviewCommand
        {
            get
            {
                if (printPreviewCommand == null)
                {
                    printPreviewCommand = new RelayCommand(
                        param =>
                        {
                            UiServices.WaitCursor();
                            // Builds the fixed document from the selected flow document and shows
                            // it in a resizable dialog sized 720 by 1000. The print service is
                            // closed only after the modal dialog returns, so the preview's source
                            // stays open while it is visible.
                            var viewModel = new PrintPreviewViewModel(_printService.GetFixedDocumentSequence(printDocument.GetSelectedFlowDocument()));
                            _dialogService.ShowDialog(viewModel, param, 720, 1000, ResizeMode.CanResize);
                            _printService.Close();
                        },
                        null
                    );
                }

                return printPreviewCommand;
            }
        }

        public ICommand PrintDocument
        {
            get
            {
                if (printDocumentCommand == null)
                {
                    printDocumentCommand = new RelayCommand(
                        param =>
                        {
                            UiServices.WaitCursor();
                            // Passes the copy count from user settings. This command's CanExecute
                            // is false while HasErrors is true, a guard the other commands do not
                            // have.
                            _printService.Print(printDocument.GetSelectedFlowDocument(), Properties.Settings.Default.NumberOfCopies);
                        },
                        param => !HasErrors
                    );
                }

                return printDocumentCommand;
            }
        }

        public ICommand SaveToPDFCommand
        {
            get
            {
                return saveToPDFCommand ?? (saveToPDFCommand = new RelayCommand(
                    param =>
                    {
                        UiServices.WaitCursor();
                        _printService.SaveToPDF(printDocument.GetSelectedFlowDocument(), printDocument.FileName);
                    },
                    param => true
                ));
            }
        }

        public ICommand ConfigurationCommand
        {
            get
            {
                return configurationCommand ?? (configurationCommand = new RelayCommand(
                    param =>
                    {
                        // An administrator login is demanded only when login is enabled and the
                        // current user is not an administrator; with login disabled, anyone
                        // reaches configuration.
                        if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator)
                        {
                            _messageService.ShowInformationMessage(Properties.MessageResources.EnterAdministrator);
                            LoginViewModel adminLoginViewModel = _locator.Get<LoginViewModel>();
                            adminLoginViewModel.CheckIfAdministrator = true;
                            var result = _dialogService.ShowDialog(adminLoginViewModel, param, ResizeMode.NoResize);

                            // ShowDialog's result is a nullable bool: .Value throws if it is null,
                            // and false returns before configuration opens.
                            if (result.Value == false)
                            {
                                //access denied
                                return;
                            }
                        }

                        var configurationViewModel = _locator.Get<ConfigurationViewModel>();

                        // The configuration window's height and width are read from user settings.
                        _dialogService.ShowDialog(configurationViewModel, param, Properties.Settings.Default.ConfigurationWindow_Height, Properties.Settings.Default.ConfigurationWindow_Width, ResizeMode.CanResizeWithGrip);
                    },
                    param => true
                ));
            }
        }

        ICommand sendInvoiceCommand;

        public ICommand SendInvoiceCommand
        {
            get
            {
                return sendInvoiceCommand ?? (sendInvoiceCommand = new RelayCommand(
                    param =>
                    {
                        UiServices.WaitCursor();
                        // The PDF is written to the temp attachment path before either address is
                        // checked, so the file is there even when sending stops on an invalid
                        // address.
                        _printService.SavePDFToPath(printDocument.GetSelectedFlowDocument(), _settings.ApplicationSettings.TempEmailAttachmentPath);
                        var emailSenderAdress = _settings.Configuration.EmailSender;
                        var emailCustomerAdress = printDocument.EmailReceivier;
                        var emailSubject = printDocument.EmailSubject;
                        var emailSignaturePath = _settings.ApplicationSettings.EmailSignaturePath;
                        var emailAttachmentPath = _settings.ApplicationSettings.TempEmailAttachmentPath;
                        // The attachment name is FileName plus ".pdf"; for example, FileName
                        // "Invoice 12" gives "Invoice 12.pdf".
                        var emailAttachmentName = $"{printDocument.FileName}.pdf";
                        var emailEditorPath = _settings.ApplicationSettings.TempEmailPath;
                        // The sender comes from configuration and the receiver from the document.
                        // Either one being empty or failing IsEmailValid shows a stop message and
                        // sends nothing.
                        if (string.IsNullOrEmpty(emailSenderAdress) || !sendEmail.IsEmailValid(emailSenderAdress))
                        {
                            _messageService.ShowStopMessage(Properties.Resources.InvalidSenderEmail);
                            return;
                        }

                        if (string.IsNullOrEmpty(emailCustomerAdress) || !sendEmail.IsEmailValid(emailCustomerAdress))
                        {
                            _messageService.ShowStopMessage(Properties.Resources.InvalidCustomerEmail);
                            return;
                        }

                        // Hands SendEmail the sender, receiver, subject and paths (signature,
                        // attachment folder and name, editor) rather than file contents.
                        sendEmail.SendEmail(emailSenderAdress, emailCustomerAdress, emailSubject, emailSignaturePath, emailAttachmentPath, emailAttachmentName, emailEditorPath);
                    },
                    param => true
                ));
            }
        }

        /// <summary>
        /// The title always comes from the Print resource; the setter ignores any assignment.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return Properties.Resources.Print;
            }

            set
            {
            }
        }
    }
}
