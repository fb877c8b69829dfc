/*
 * Holds the text typed or scanned into the barcode box. On Enter, it searches the shared product
 * collection for the first product whose code equals that text exactly, is a sales item and is not
 * flagged inactive. The result goes to every InputBarcodeChanged subscriber, even when no product
 * matched and it is null. The box is then cleared, so the next scan starts empty. The box is shown
 * only while the configuration enables a barcode scanner.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.Model;

namespace DrabeNia.Modules.Sales.ViewModel
{
    /// <summary>
    /// The barcode box of the sale editor: Enter looks the code up among the saleable
    /// products and hands the product (null when none has the code) to InputBarcodeChanged.
    /// </summary>
    public class InputBarcodeControlViewModel : BaseViewModel
    {
        private readonly IProductCollection _productsCollection;
        private readonly ISettings _settings;
        private string barcode;
        private ICommand enterCommand;

        public InputBarcodeControlViewModel(IProductCollection productsCollection, ISettings settings)
        {
            _productsCollection = productsCollection;
            _settings = settings;
        }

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
                // Enter is disabled while the box is null or empty, so an empty Enter never raises
                // the event.
                return enterCommand ?? (enterCommand = new RelayCommand(param =>
                {
                    // Inactive is compared with true, so a product whose Inactive is null counts
                    // as active. The first match wins when several products share the code.
                    var product = _productsCollection.Products.FirstOrDefault(s => s.Code == Barcode && s.SalesItem && s.Inactive != true);
                    InputBarcodeChanged?.Invoke(product);
                    Barcode = string.Empty;
                }, param => !string.IsNullOrEmpty(Barcode)));
            }
        }
    }
}
