/*
 * Runs a typed or scanned code through the purchase editor's barcode box. The view binds Barcode,
 * and EnterCommand searches the shared product collection, raises InputBarcodeChanged with the
 * match and clears the box for the next code. IsVisible follows the barcode scanner setting.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.Model;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    /// <summary>
    /// The barcode box of the purchase editor: Enter looks the code up among the purchasable
    /// products and hands the product (null when none has the code) to InputBarcodeChanged.
    /// </summary>
    public class InputBarcodeControlPurchaseViewModel : BaseViewModel
    {
        private readonly IProductCollection _productsCollection;
        private readonly ISettings _settings;
        private string barcode;
        private ICommand enterCommand;

        public InputBarcodeControlPurchaseViewModel(IProductCollection productsCollection, ISettings settings)
        {
            _productsCollection = productsCollection;
            _settings = settings;
        }

        /// <summary>
        /// Raised once for each Enter, with null when no product matched; with no subscriber,
        /// nothing happens.
        /// </summary>
        public event Action<ProductDisplayModel> InputBarcodeChanged;

        public bool IsVisible => _settings.Configuration.UseBarcodeScanner;

        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        public ICommand EnterCommand
        {
            get
            {
                // Enter does nothing while the box is empty; CanExecute is checked again on
                // command requery.
                return enterCommand ?? (enterCommand = new RelayCommand(param =>
                {
                    // The code must match exactly; a product whose Inactive is null counts as
                    // active.
                    var product = _productsCollection.Products.FirstOrDefault(s => s.Code == Barcode && s.PurchaseItem && s.Inactive != true);
                    InputBarcodeChanged?.Invoke(product);
                    // Clearing the box also disables the command until new text is entered.
                    Barcode = string.Empty;
                }, param => !string.IsNullOrEmpty(Barcode)));
            }
        }
    }
}
