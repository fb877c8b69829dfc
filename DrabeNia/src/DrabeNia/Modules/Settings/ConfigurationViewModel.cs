/*
 * Backs the settings dialog. A navigation command maps a string key from the view to one of many
 * page view models. Each page is fetched from the locator the first time its property is read and
 * is cached after that. Most of these getters also append the new page to SaveItems, so the list
 * holds only pages that were actually reached, in the order they were first reached. SaveCommand
 * asks each listed page to save, then saves document settings and the configuration, then closes
 * the window. WindowClosedCommand separately records the window size into application settings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using DrabeNia.Modules.Settings.ViewModel;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// OnPropertyChanged is inherited, since it is used here without being declared. Each page
    /// property pairs with a private backing field declared at the bottom of the class.
    /// </summary>
    public class ConfigurationViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Used by the lazy page getters to resolve each page. It must be non-null before any of
        /// those properties is read, because nothing checks it.
        /// </summary>
        private IViewModelLocator locator;
        /// <summary>
        /// Document-level settings store, saved as a whole in SaveCommand after the per-page saves.
        /// </summary>
        private IDocumentSettings documentSettings;
        /// <summary>
        /// Only its Configuration member is used, and it is saved last in SaveCommand, just before
        /// the window closes.
        /// </summary>
        private ISettings _settings;
        /// <summary>
        /// Backing field for SelectedViewModel. It is null until the property is first read or
        /// assigned.
        /// </summary>
        private object selectedItem;

        public ObservableCollection<object> ItemsSource { get; set; } = new ObservableCollection<object>();

        /// <summary>
        /// Only stores the dependencies and creates no page, so construction stays cheap. A page
        /// comes into being only when something reads its property.
        /// </summary>
        public ConfigurationViewModel(IViewModelLocator locator, IDocumentSettings documentSettings, ISettings settings, InputKeysViewModel inputKeysViewModel)
        {
            this.locator = locator;
            this.documentSettings = documentSettings;
            this._settings = settings;
            // Injected rather than fetched lazily, and never added to SaveItems, so SaveCommand
            // does not save it through the page loop.
            Keys = inputKeysViewModel;
        }

        public InputKeysViewModel Keys { get; set; }

        public object SelectedViewModel
        {
            get
            {
                // Falls back to the business page whenever nothing is selected, including after
                // null has been assigned. Reading BusinessViewModel here creates it on first use
                // and registers it in SaveItems, so once this getter has run, the business page
                // takes part in SaveCommand.
                if (selectedItem == null)
                {
                    selectedItem = BusinessViewModel;
                }
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                // Raises the change notification so the view swaps the displayed page. The
                // getter's default does not raise it.
                OnPropertyChanged("SelectedViewModel");
            }
        }

        #region Initial Values Saved

        /// <summary>
        /// Pages to save, filled by the getters below in the call that creates each page. Later
        /// reads do not add again, so a page is listed once. The order of first access becomes the
        /// order of saving.
        /// </summary>
        private List<ISettingsSave> SaveItems = new List<ISettingsSave>();
        /// <summary>
        /// The setter discards its value, so the title always comes from Resources.Configuration.
        /// </summary>
        public override string DialogTitle { get { return Resources.Configuration; } set { } }

        /// <summary>
        /// Pattern shared by the getters that follow. On the first read it fetches the page from
        /// the locator, caches it in the backing field and adds it to SaveItems. Later reads return
        /// the cached instance without touching the list. Example: reading this property twice
        /// calls locator.Get once and leaves one entry in SaveItems.
        /// </summary>
        public BusinessViewModel BusinessViewModel
        {
            get
            {
                if (businessViewModel == null)
                {
                    businessViewModel = locator.Get<BusinessViewModel>();
                    SaveItems.Add(businessViewModel);
                }
                return businessViewModel;
            }
        }
        public SettingsViewModel SettingsViewModel
        {
            get
            {
                if (settingsViewModel == null)
                {
                    settingsViewModel = locator.Get<SettingsViewModel>();
                    SaveItems.Add(settingsViewModel);
                }
                return settingsViewModel;
            }
        }
        public CurrencySettingsViewModel CurrencySettingsViewModel
        {
            get
            {
                if (currencySettingsViewModel == null)
                {
                    currencySettingsViewModel = locator.Get<CurrencySettingsViewModel>();
                    SaveItems.Add(currencySettingsViewModel);
                }
                return currencySettingsViewModel;
            }
        }
        public LogoViewModel LogoViewModel
        {
            get
            {
                if (logoViewModel == null)
                {
                    logoViewModel = locator.Get<LogoViewModel>();
                    SaveItems.Add(logoViewModel);
                }
                return logoViewModel;
            }
        }
        public InvoiceSettingsViewModel InvoiceSettingsViewModel
        {
            get
            {
                if (invoiceSettingsViewModel == null)
                {
                    invoiceSettingsViewModel = locator.Get<InvoiceSettingsViewModel>();
                    SaveItems.Add(invoiceSettingsViewModel);
                }
                return invoiceSettingsViewModel;
            }
        }
        public QuotationSettingsViewModel QuotationSettingsViewModel
        {
            get
            {
                if (quotationSettingsViewModel == null)
                {
                    quotationSettingsViewModel = locator.Get<QuotationSettingsViewModel>();
                    SaveItems.Add(quotationSettingsViewModel);
                }
                return quotationSettingsViewModel;
            }
        }
        public ProformaSettingsViewModel ProformaSettingsViewModel
        {
            get
            {
                if (proformaSettingsViewModel == null)
                {
                    proformaSettingsViewModel = locator.Get<ProformaSettingsViewModel>();
                    SaveItems.Add(proformaSettingsViewModel);
                }
                return proformaSettingsViewModel;
            }
        }
        public CreditInvoiceSettingsViewModel CreditInvoiceSettingsViewModel
        {
            get
            {
                if (creditInvoiceSettingsViewModel == null)
                {
                    creditInvoiceSettingsViewModel = locator.Get<CreditInvoiceSettingsViewModel>();
                    SaveItems.Add(creditInvoiceSettingsViewModel);
                }
                return creditInvoiceSettingsViewModel;
            }
        }
        public ReceiptSettingsViewModel ReceiptSettingsViewModel
        {
            get
            {
                if (receiptSettingsViewModel == null)
                {
                    receiptSettingsViewModel = locator.Get<ReceiptSettingsViewModel>();
                    SaveItems.Add(receiptSettingsViewModel);
                }
                return receiptSettingsViewModel;
            }
        }
        public PurchaseInvoiceSettingsViewModel PurchaseInvoiceSettingsViewModel
        {
            get
            {
                if (purchaseInvoiceSettingsViewModel == null)
                {
                    purchaseInvoiceSettingsViewModel = locator.Get<PurchaseInvoiceSettingsViewModel>();
                    SaveItems.Add(purchaseInvoiceSettingsViewModel);
                }
                return purchaseInvoiceSettingsViewModel;
            }
        }

        public PrintTemlateSettingsViewModel PrintTemplateSettingsViewModel
        {
            get
            {
                if (printTemplateSettingsViewModel == null)
                {
                    printTemplateSettingsViewModel = locator.Get<PrintTemlateSettingsViewModel>();
                    SaveItems.Add(printTemplateSettingsViewModel);
                }
                return printTemplateSettingsViewModel;
            }
        }
        public TextOnDocumentsViewModel TextOnDocumentViewModel
        {
            get
            {
                if (textOnDocumentViewModel == null)
                {
                    textOnDocumentViewModel = locator.Get<TextOnDocumentsViewModel>();
                    SaveItems.Add(textOnDocumentViewModel);
                }
                return textOnDocumentViewModel;
            }
        }
        public PageLayoutViewModel PageLayoutViewModel
        {
            get
            {
                if (pageLayoutViewModel == null)
                {
                    pageLayoutViewModel = locator.Get<PageLayoutViewModel>();
                    SaveItems.Add(pageLayoutViewModel);
                }
                return pageLayoutViewModel;
            }
        }

        /// <summary>
        /// Unlike the neighbouring pages, this one is not created lazily or registered for saving.
        /// It holds whatever was last assigned and is null until then. Assignment raises a change
        /// notification, and no navigation key selects it.
        /// </summary>
        public ExternalTemplateViewModel ExternalTemplateViewModel
        {
            set
            {
                externalTemplateViewModel = value;
                OnPropertyChanged("ExternalTemplateViewModel");
            }
            get { return externalTemplateViewModel; }
        }

        public InventorySettingsViewModel InventorySettingsViewModel
        {
            get
            {
                if (inventorySettingsViewModel == null)
                {
                    inventorySettingsViewModel = locator.Get<InventorySettingsViewModel>();
                    SaveItems.Add(inventorySettingsViewModel);
                }
                return inventorySettingsViewModel;
            }
        }
        public StatementSettingsViewModel StatementSettingsViewModel
        {
            get
            {
                if (statementSettingsViewModel == null)
                {
                    statementSettingsViewModel = locator.Get<StatementSettingsViewModel>();
                    SaveItems.Add(statementSettingsViewModel);
                }
                return statementSettingsViewModel;
            }
        }

        public PackingSlipSettingsViewModel PackingSlipSettingsViewModel
        {
            get
            {
                if (packingSlipSettingsViewModel == null)
                {
                    packingSlipSettingsViewModel = locator.Get<PackingSlipSettingsViewModel>();
                    SaveItems.Add(packingSlipSettingsViewModel);
                }
                return packingSlipSettingsViewModel;
            }
        }
        public TaxRateSettingsViewModel TaxRateSettingsViewModel
        {
            get
            {
                if (taxRateSettingsViewModel == null)
                {
                    taxRateSettingsViewModel = locator.Get<TaxRateSettingsViewModel>();
                    SaveItems.Add(taxRateSettingsViewModel);
                }
                return taxRateSettingsViewModel;
            }
        }
        public PaymentMethodSettingsViewModel PaymentMethodSettingsViewModel
        {
            get
            {
                if (paymentMethodSettingsViewModel == null)
                {
                    paymentMethodSettingsViewModel = locator.Get<PaymentMethodSettingsViewModel>();
                }
                return paymentMethodSettingsViewModel;
            }
        }
        public SalesmenSettingsViewModel SalesmenSettingsViewModel
        {
            get
            {
                if (salesmenSettingsViewModel == null)
                {
                    salesmenSettingsViewModel = locator.Get<SalesmenSettingsViewModel>();
                    SaveItems.Add(salesmenSettingsViewModel);
                }
                return salesmenSettingsViewModel;
            }
        }
        public BankAccountSettingsViewModel BankAccountSettingsViewModel
        {
            get
            {
                if (bankAccountSettingsViewModel == null)
                {
                    bankAccountSettingsViewModel = locator.Get<BankAccountSettingsViewModel>();
                    SaveItems.Add(bankAccountSettingsViewModel);
                }
                return bankAccountSettingsViewModel;
            }
        }
        public CustomFieldsSettingsViewModel CustomFieldsSettingsViewModel
        {
            get
            {
                if (customFieldsSettingsViewModel == null)
                {
                    customFieldsSettingsViewModel = locator.Get<CustomFieldsSettingsViewModel>();
                    SaveItems.Add(customFieldsSettingsViewModel);
                }
                return customFieldsSettingsViewModel;
            }
        }
        public SendInvoiceViewModel SendInvoiceViewModel
        {
            get
            {
                if (sendInvoiceViewModel == null)
                {
                    sendInvoiceViewModel = locator.Get<SendInvoiceViewModel>();
                    SaveItems.Add(sendInvoiceViewModel);
                }
                return sendInvoiceViewModel;
            }
        }
        public KeyboardSettingsViewModel KeyboardSettingsViewModel
        {
            get
            {
                if (keyboardSettingsViewModel == null)
                {
                    keyboardSettingsViewModel = locator.Get<KeyboardSettingsViewModel>();
                    SaveItems.Add(keyboardSettingsViewModel);
                }

                return keyboardSettingsViewModel;
            }
        }
        public GlobalSettingsViewModel GlobalSettingsViewModel
        {
            get
            {
                if (globalSettingsViewModel == null)
                {
                    globalSettingsViewModel = locator.Get<GlobalSettingsViewModel>();
                    SaveItems.Add(globalSettingsViewModel);
                }
                return globalSettingsViewModel;
            }
        }

        public DiscountSettingsViewModel DiscountSettingsViewModel
        {
            get
            {
                if (discountSettingsViewModel == null)
                {
                    discountSettingsViewModel = locator.Get<DiscountSettingsViewModel>();
                    SaveItems.Add(discountSettingsViewModel);
                }
                return discountSettingsViewModel;
            }
        }


        #endregion Initial Values Saved

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                // Created on first read and reused afterwards. The parameter is cast to string, so
                // a non-string parameter throws InvalidCastException. A null or unrecognised key
                // matches no case and leaves the selection unchanged.
                return selectedItemChangedCommand ?? (selectedItemChangedCommand = new RelayCommand((param) =>
                {
                    // Example: "quoteSettings" reads QuotationSettingsViewModel. On first use that
                    // fetches the page and appends it to SaveItems. The assignment to
                    // SelectedViewModel then raises the notification that displays the page. Keys
                    // do not always echo property names: "businessSettings" selects
                    // SettingsViewModel and "salesPeopleSettings" selects
                    // SalesmenSettingsViewModel.
                    switch ((string)param)
                    {
                        case "business":
                            SelectedViewModel = BusinessViewModel;
                            break;

                        case "businessSettings":
                            SelectedViewModel = SettingsViewModel;
                            break;

                        case "currencySettings":
                            SelectedViewModel = CurrencySettingsViewModel;
                            break;

                        case "logoSettings":
                            SelectedViewModel = LogoViewModel;
                            break;

                        case "invoiceSettings":
                            SelectedViewModel = InvoiceSettingsViewModel;
                            break;
                        case "quoteSettings":
                            SelectedViewModel = QuotationSettingsViewModel;
                            break;
                        case "proformaSettings":
                            SelectedViewModel = ProformaSettingsViewModel;
                            break;
                        case "creditInvoiceSettings":
                            SelectedViewModel = CreditInvoiceSettingsViewModel;
                            break;
                        case "receiptSettings":
                            SelectedViewModel = ReceiptSettingsViewModel;
                            break;
                        case "purchaseInvoiceSettings":
                            SelectedViewModel = PurchaseInvoiceSettingsViewModel;
                            break;

                        case "printTemplateSettings":
                            SelectedViewModel = PrintTemplateSettingsViewModel;
                            break;

                        case "textSettings":
                            SelectedViewModel = TextOnDocumentViewModel;
                            break;

                        case "pageLayoutSettings":
                            SelectedViewModel = PageLayoutViewModel;
                            break;

                        case "bankAccountSettings":
                            SelectedViewModel = BankAccountSettingsViewModel;
                            break;

                        case "paymentMethodSettings":
                            SelectedViewModel = PaymentMethodSettingsViewModel;
                            break;
                        case "taxRateSettings":
                            SelectedViewModel = TaxRateSettingsViewModel;
                            break;

                        case "discountSettings":
                            SelectedViewModel = DiscountSettingsViewModel;
                            break;

                        case "inventorySettings":
                            SelectedViewModel = InventorySettingsViewModel;
                            break;
                        case "statementSettings":
                            SelectedViewModel = StatementSettingsViewModel;
                            break;
                        case "packingSlipSettings":
                            SelectedViewModel = PackingSlipSettingsViewModel;
                            break;
                        case "salesPeopleSettings":
                            SelectedViewModel = SalesmenSettingsViewModel;
                            break;
                        case "customFieldSettings":
                            SelectedViewModel = CustomFieldsSettingsViewModel;
                            break;
                        case "sendInvoiceSettings":
                            SelectedViewModel = SendInvoiceViewModel;
                            break;
                        case "keyboardSettings":
                            SelectedViewModel = KeyboardSettingsViewModel;
                            break;
                        case "globalSettings":
                            SelectedViewModel = GlobalSettingsViewModel;
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// Created on first read and cached. Order inside the handler: the pages first, then the
        /// document settings, then the configuration, then closing the window.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand((param) =>
                    {
                        // Holds only the pages reached during this dialog's life, so a page that
                        // was never reached is not asked to save. Saving follows the order of
                        // first access.
                        foreach (ISettingsSave save in SaveItems)
                        {
                            save.Save();
                        }
                        // Runs after the page loop, so these saves see whatever state the pages'
                        // Save calls left behind.
                        this.documentSettings.Save();
                        this._settings.Configuration.Save();
                        // Reached only if none of the saves throws, since nothing here catches
                        // exceptions. A failing save therefore leaves the window open.
                        CurrentWindowService.CloseWindow();
                    });
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// Created on first read and cached. It only records the size and takes no part in saving
        /// the pages.
        /// </summary>
        public ICommand WindowClosedCommand
        {
            get
            {
                if (closedWindowCommand == null)
                {
                    closedWindowCommand = new RelayCommand((param) =>
                    {
                        // The parameter must be the Window itself. Any other type throws
                        // InvalidCastException on this cast, and null fails at the WindowState
                        // read.
                        var window = (System.Windows.Window)param;
                        // A minimized window's size is skipped. A normal or maximized window
                        // stores its current ActualHeight and ActualWidth, so closing while
                        // maximized stores the maximized size.
                        if (window.WindowState != System.Windows.WindowState.Minimized)
                        {
                            Properties.Settings.Default.ConfigurationWindow_Height = window.ActualHeight;
                            Properties.Settings.Default.ConfigurationWindow_Width = window.ActualWidth;
                        }
                    });
                }
                return closedWindowCommand;
            }
        }

        /// <summary>
        /// Backing fields for the three commands. Each is null until its property is first read,
        /// and the view then gets the same instance every time.
        /// </summary>
        private ICommand selectedItemChangedCommand, saveCommand, closedWindowCommand;
        /// <summary>
        /// Backing fields for the lazy page getters. Each stays null until its getter first runs.
        /// </summary>
        private BusinessViewModel businessViewModel;
        private SettingsViewModel settingsViewModel;
        private CurrencySettingsViewModel currencySettingsViewModel;
        private LogoViewModel logoViewModel;
        private InvoiceSettingsViewModel invoiceSettingsViewModel;
        private QuotationSettingsViewModel quotationSettingsViewModel;
        private ProformaSettingsViewModel proformaSettingsViewModel;
        private CreditInvoiceSettingsViewModel creditInvoiceSettingsViewModel;
        private ReceiptSettingsViewModel receiptSettingsViewModel;
        private PurchaseInvoiceSettingsViewModel purchaseInvoiceSettingsViewModel;

        private PrintTemlateSettingsViewModel printTemplateSettingsViewModel;

        private TextOnDocumentsViewModel textOnDocumentViewModel;
        private PageLayoutViewModel pageLayoutViewModel;
        /// <summary>
        /// Changed only through the ExternalTemplateViewModel setter. No getter creates it.
        /// </summary>
        private ExternalTemplateViewModel externalTemplateViewModel;

        private InventorySettingsViewModel inventorySettingsViewModel;

        private StatementSettingsViewModel statementSettingsViewModel;

        private PackingSlipSettingsViewModel packingSlipSettingsViewModel;

        private TaxRateSettingsViewModel taxRateSettingsViewModel;

        private PaymentMethodSettingsViewModel paymentMethodSettingsViewModel;

        private SalesmenSettingsViewModel salesmenSettingsViewModel;

        private BankAccountSettingsViewModel bankAccountSettingsViewModel;

        private CustomFieldsSettingsViewModel customFieldsSettingsViewModel;

        private SendInvoiceViewModel sendInvoiceViewModel;

        private KeyboardSettingsViewModel keyboardSettingsViewModel;

        private GlobalSettingsViewModel globalSettingsViewModel;

        private DiscountSettingsViewModel discountSettingsViewModel;
    }
}
