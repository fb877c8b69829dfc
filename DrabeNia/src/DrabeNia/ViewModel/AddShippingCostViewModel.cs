/*
 * Backs a dialog that asks for a shipping name and a shipping amount. The name starts as the
 * stored documentSettings.ShippingName, and on save it is written back and the document settings
 * are saved before the window closes. The amount is never stored here; the caller reads it after
 * the dialog through GetDeliveryAmount. Both fields are validated in their setters, and any
 * recorded error disables Save.
 */
namespace DrabeNia.ViewModel
{
    using DrabeNia.Configuration.Abstract;
    using DrabeNia.Core;
    using DrabeNia.Properties;

    public class AddShippingCostViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Set to true by every DeliveryName assignment, and the constructor makes one, so in
        /// practice Save always writes the name back.
        /// </summary>
        private bool saveDocumentSettings = false;
        private IDocumentSettings documentSettings;
        private string deliveryName;
        private string deliveryAmount;
        private System.Windows.Input.ICommand saveButton;

        public AddShippingCostViewModel(IDocumentSettings documentSettings)
        {
            this.documentSettings = documentSettings;
            // Assigning through the setter runs its validation, so an empty stored shipping name
            // records an error at once and Save stays disabled until a name is entered.
            DeliveryName = documentSettings.ShippingName;
            DeliveryAmount = "";
        }

        #region Properties

        public string DeliveryName
        {
            get
            {
                return deliveryName;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    AddError("DeliveryName", "Enter shipping name");
                else
                    RemoveError("DeliveryName");
                saveDocumentSettings = true;
                deliveryName = value;
                OnPropertyChanged("DeliveryName");
            }
        }

        public string DeliveryAmount
        {
            get
            {
                return deliveryAmount;
            }
            set
            {
                decimal amount = 0.0M;
                if (!value.IsDecimal(out amount))
                    AddError("DeliveryAmount", "Incorect value!");
                else
                    RemoveError("DeliveryAmount");
                deliveryAmount = value;
                OnPropertyChanged("DeliveryAmount");
            }
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveButton == null)
                    saveButton = new RelayCommand(param =>
                        {
                            // Writes the name into the settings and persists them before the
                            // window closes.
                            if (saveDocumentSettings)
                            {
                                documentSettings.ShippingName = DeliveryName;
                                documentSettings.Save();
                            }
                            CurrentWindowService.CloseWindow();
                        },
                        param => HasErrors == false);
                return saveButton;
            }
            set
            {
                saveButton = value;
            }
        }

        public override string DialogTitle
        {
            get
            {
                return Resources.AddShippingCost;
            }
            set
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty text gives 0. Otherwise the result is whatever IsDecimal writes to its out value,
        /// since its return value is not checked here; valid text gives its parsed amount.
        /// </summary>
        public decimal GetDeliveryAmount()
        {
            decimal amount = 0.0M;
            if (!string.IsNullOrEmpty(DeliveryAmount))
            {
                DeliveryAmount.IsDecimal(out amount);
            }
            return amount;
        }

        #endregion

    }
}
