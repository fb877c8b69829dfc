/*
 * Edits inventory-related settings: stock control, negative stock, duplicate product codes,
 * barcode scanning, expiry notices, costing method, product images and quantity number format.
 * Most values sit in nullable fields that stay null until first read, when they are copied from
 * _settings.Configuration or ApplicationSettings. Setters change only the field, so edits stay
 * local. Save writes everything back into _settings; when the stock-control switch actually
 * flipped, it also shows or hides six product-list columns in _columnsSettings and saves those.
 * The dialog service supplies the folder picker for the product-images folder.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class InventorySettingsViewModel : BaseViewModel, ISettingsSave
    {
        private ISettings _settings;
        private IColumnsSettings _columnsSettings;
        private IDialogService _dialogService;
        public InventorySettingsViewModel(ISettings settings, IColumnsSettings columnsSettings, IDialogService dialogService)
        {
            this._settings = settings;
            this._columnsSettings = columnsSettings;
            this._dialogService = dialogService;
        }

        /// <summary>
        /// Null marks "not loaded"; the getter fills it once from Configuration, the same pattern
        /// used by the other nullable fields below.
        /// </summary>
        private bool? useStockControl;

        public bool UseStockControl
        {
            get
            {
                if (useStockControl == null)
                {
                    useStockControl = _settings.Configuration.UseStockControl;
                }
                return useStockControl.Value;
            }
            set
            {
                useStockControl = value;
            }
        }

        private bool? allowInventoryNegative;

        public bool AllowInventoryNegative
        {
            get
            {
                if (allowInventoryNegative == null)
                {
                    allowInventoryNegative = _settings.Configuration.AllowInventoryNegative;
                }
                return allowInventoryNegative.Value;
            }
            set
            {
                allowInventoryNegative = value;
            }
        }

        private bool? allowDuplicatesInProductCode;

        public bool AllowDuplicatesInProductCode
        {
            get
            {
                if (allowDuplicatesInProductCode == null)
                {
                    allowDuplicatesInProductCode = _settings.Configuration.AllowDuplicatesInProductCode;
                }
                return allowDuplicatesInProductCode.Value;
            }
            set
            {
                allowDuplicatesInProductCode = value;
            }
        }

        private bool? useBarcodeScanner;

        public bool UseBarcodeScanner
        {
            get
            {
                if (useBarcodeScanner == null)
                {
                    useBarcodeScanner = _settings.Configuration.UseBarcodeScanner;
                }
                return useBarcodeScanner.Value;
            }
            set
            {
                useBarcodeScanner = value;
                // Unlike the setters above, this one raises a change notification, so controls
                // bound to it refresh when it is set.
                OnPropertyChanged(nameof(UseBarcodeScanner));
            }
        }

        private bool? showQuantityDialogWhenBarcodeScan;
        public bool ShowQuantityDialogWhenBarcodeScan
        {
            get
            {
                if (showQuantityDialogWhenBarcodeScan == null)
                {
                    showQuantityDialogWhenBarcodeScan = _settings.Configuration.ShowQuantityDialogWhenBarcodeScan;
                }
                return showQuantityDialogWhenBarcodeScan.Value;
            }
            set
            {
                showQuantityDialogWhenBarcodeScan = value;
                OnPropertyChanged(nameof(ShowQuantityDialogWhenBarcodeScan));
            }
        }

        private bool? expiryDateNotification;

        public bool ExpiryDateNotification
        {
            get
            {
                if (expiryDateNotification == null)
                {
                    expiryDateNotification = _settings.Configuration.ExpiryDateNotification;
                }
                return expiryDateNotification.Value;
            }
            set
            {
                expiryDateNotification = value;
            }
        }

        /// <summary>
        /// A number of days copied unchanged from Configuration; no range is enforced here.
        /// </summary>
        private int? expiryDateNotificationDays;

        public int ExpiryDateNotificationDays
        {
            get
            {
                if (expiryDateNotificationDays == null)
                {
                    expiryDateNotificationDays = _settings.Configuration.ExpiryDateNotificationDays;
                }
                return expiryDateNotificationDays.Value;
            }
            set
            {
                expiryDateNotificationDays = value;
            }
        }

        private CostingMethod selectedCostingMethod;

        public CostingMethod SelectedCostingMethod
        {
            get 
            {
                // Found by matching Configuration.CostingMethod against the Ids in Methods. If no
                // Id matches, the result is null and the lookup repeats on the next read. For
                // example, a stored 3 selects the LastPurchase entry, which is second in the list.
                if (selectedCostingMethod == null)
                {
                    selectedCostingMethod = Methods.Where(x => x.Id == _settings.Configuration.CostingMethod).FirstOrDefault();
                }
                return selectedCostingMethod; 
            }
            set 
            { 
                selectedCostingMethod = value; 
            }
        }
        
        private ObservableCollection<CostingMethod> costingMethods;

        public ObservableCollection<CostingMethod> Methods
        {
            get 
            {
                if (costingMethods == null)
                {
                    // Built once. The list order (Manual, LastPurchase, MovingAverage) differs
                    // from the Id order (1, 3, 2), and only the Id is stored. So reordering
                    // entries changes only the display, while changing an Id changes which stored
                    // value maps to which method.
                    costingMethods = new ObservableCollection<CostingMethod>();
                    costingMethods.Add(new CostingMethod() { Id = 1, Name = Resources.Manual });
                    costingMethods.Add(new CostingMethod() { Id = 3, Name = Resources.LastPurchase });
                    costingMethods.Add(new CostingMethod() { Id = 2, Name = Resources.MovingAverage });
                }
                return costingMethods; }
        }
        
        private bool? useImageForProducts;

        public bool UseImageForProducts
        {
            get 
            {
                if (useImageForProducts == null)
                {
                    useImageForProducts = _settings.Configuration.UseImageForProducts;
                }
                return useImageForProducts.Value; 
            }
            set
            {
                useImageForProducts = value;
            }
        }

        private string productImagesFolder;

        public string ProductImagesFolder
        {
            get 
            {
                // Unlike the nullable fields, reload is keyed on null or empty, so after this is
                // set to "" the next read returns the stored folder again.
                if (string.IsNullOrEmpty(productImagesFolder))
                {
                    productImagesFolder = _settings.ApplicationSettings.ProductImagesFolder;
                }
                return productImagesFolder; 
            }
            set 
            { 
                productImagesFolder = value;
                OnPropertyChanged(nameof(ProductImagesFolder));
            }
        }
        
        private bool? integerFormat;

        public bool IntegerFormat
        {
            get 
            {
                if (!integerFormat.HasValue)
                {
                    // A stored format of "N0" gives true here and false for DecimalFormat. Any
                    // string other than "N0" and "N2" leaves both options false.
                    integerFormat = _settings.Configuration.QuantityNumberFormat == "N0" ? true : false;
                }
                return integerFormat.Value; 
            }
            set
            {
                // Keeps the two format options exclusive: choosing integer clears the decimal
                // field, while setting false leaves the other field as it was.
                if (value)
                {
                    decimalFormat = false;
                }

                integerFormat = value;
            }
        }

        private bool? decimalFormat;

        public bool DecimalFormat
        {
            get
            {
                if (!decimalFormat.HasValue)
                {
                    decimalFormat = _settings.Configuration.QuantityNumberFormat == "N2" ? true : false;
                }
                return decimalFormat.Value;
            }
            set
            {
                // Mirror of the IntegerFormat rule: choosing decimal clears the integer field.
                if (value)
                {
                    integerFormat = false;
                }

                decimalFormat = value;
            }
        }

        private ICommand selectImagesFolderCommand;

        public ICommand SelectImagesFolderCommand
        {
            get 
            {
                return selectImagesFolderCommand ?? (selectImagesFolderCommand = new RelayCommand(param =>
                    {
                        // The picker starts at the stored folder, not at the edited
                        // ProductImagesFolder. Only a true result replaces the folder; false keeps
                        // the current value.
                        if (_dialogService.SelectFolderDialog(_settings.ApplicationSettings.ProductImagesFolder).Value)
                        {
                            ProductImagesFolder = _dialogService.SelectedFolderPath;
                        }
                    }
                    ));
            }
        }

        public void Save()
        {
            // Compared before the assignment below overwrites the stored value. Done afterwards,
            // the comparison would always give false and the columns would never be updated.
            bool stockControlChanged = UseStockControl != _settings.Configuration.UseStockControl;
            _settings.Configuration.UseStockControl = UseStockControl;
            _settings.Configuration.AllowInventoryNegative = AllowInventoryNegative;
            _settings.Configuration.CostingMethod = SelectedCostingMethod.Id;
            _settings.Configuration.ExpiryDateNotification = ExpiryDateNotification;
            _settings.Configuration.ExpiryDateNotificationDays = ExpiryDateNotificationDays;
            _settings.Configuration.UseImageForProducts = UseImageForProducts;
            _settings.ApplicationSettings.ProductImagesFolder = ProductImagesFolder;
            _settings.Configuration.AllowDuplicatesInProductCode = allowDuplicatesInProductCode.Value;
            // A true integerFormat stores "N0"; otherwise, including when both options are false,
            // "N2" is stored.
            _settings.Configuration.QuantityNumberFormat = integerFormat.Value ? "N0" : "N2";
            _settings.Configuration.UseBarcodeScanner = UseBarcodeScanner;
            _settings.Configuration.ShowQuantityDialogWhenBarcodeScan = ShowQuantityDialogWhenBarcodeScan;

            // Show or hide the stock columns only when the stock control switch was changed
            if (stockControlChanged)
            {
                // Fixed positions 7 to 12 of the Products column list are taken as the quantity,
                // purchase price, re-order level, location, expiry date and barcode columns. Any
                // change to that list's order must be mirrored here.
                ProductColumn quantityColumn = _columnsSettings.Products[7];
                ProductColumn purchasePriceColumn = _columnsSettings.Products[8];
                ProductColumn reOrderLevelColumn = _columnsSettings.Products[9];
                ProductColumn locationColumn = _columnsSettings.Products[10];
                ProductColumn expiryDateColumn = _columnsSettings.Products[11];
                ProductColumn barcodeColumn = _columnsSettings.Products[12];
                // The chained assignment sets all six columns' Visible to the new UseStockControl
                // value. Because this runs only on a change, column visibility set elsewhere is
                // not reset on every save.
                expiryDateColumn.Visible = barcodeColumn.Visible = locationColumn.Visible = reOrderLevelColumn.Visible = purchasePriceColumn.Visible = quantityColumn.Visible = UseStockControl;
                // Column settings are saved separately from the configuration values written
                // above.
                _columnsSettings.Save();
            }
        }
    }

    /// <summary>
    /// Item type for the costing-method list: Id is the value stored in
    /// Configuration.CostingMethod, and Name is the localized label.
    /// </summary>
    public class CostingMethod
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returning Name lets a list or combo box without a display member path show the label.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
