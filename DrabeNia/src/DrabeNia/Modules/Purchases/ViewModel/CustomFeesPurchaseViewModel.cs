/*
 * Turns configured custom fees into purchase line items, priced either as a fixed amount or as a
 * percentage of the purchase subtotal or total. Fees added one at a time go straight into
 * PurchaseItems. Fees marked for automatic use are kept apart in FeeItems, and each gets its taxes
 * from the located ITaxMethod. RefreshAuotFees clears that list and builds it again. PurchaseItems
 * must be assigned before any fee is added, because every percentage base is summed from it.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Sales.ViewModel;
using DrabeNia.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    /// <summary>
    /// Purchase-side version of the base fee view model: it overrides how fees become lines, using
    /// purchase display models.
    /// </summary>
    public class CustomFeesPurchaseViewModel : CustomFeesViewModel
    {
        /// <summary>
        /// Backing list for automatically applied fee lines, created on first read of FeeItems.
        /// </summary>
        private List<PurchaseItemDisplayModel> feeItems;

        public CustomFeesPurchaseViewModel(ISettings settings,
                                            IRepository repository,
                                            IViewModelLocator locator,
                                            IProductCollection productCollection,
                                            IDialogService dialogService,
                                            IMessageService messageService) : base(settings,
                                                                                   repository,
                                                                                   locator,
                                                                                   productCollection,
                                                                                   dialogService,
                                                                                   messageService)
        {
        }

        public ObservableCollection<PurchaseItemDisplayModel> PurchaseItems { get; set; }

        /// <summary>
        /// Never returns null; assigning null only resets it to an empty list on the next read.
        /// </summary>
        public List<PurchaseItemDisplayModel> FeeItems
        {
            get
            {
                if (feeItems == null)
                {
                    feeItems = new List<PurchaseItemDisplayModel>();
                }

                return feeItems;
            }
            set
            {
                feeItems = value;
            }
        }

        /// <summary>
        /// Builds a one-unit line named after the fee, whose product comes from the product
        /// collection's fee product for the fee's ProductId.
        /// </summary>
        private PurchaseItemDisplayModel GetFeeItem(CustomFeeModel fee, decimal unitPrice)
        {
            return new PurchaseItemDisplayModel
            {
                MessageService = messageService,
                Settings = settings,

                Product = _productsCollection.GetFeeProduct(fee.ProductId),
                Quantity = 1,
                ProductName = fee.Name,
                UnitPrice = unitPrice,

                Placement = (FeePlacementType)fee.PlacementId
            };
        }

        /// <summary>
        /// Prices a manually chosen fee against the current purchase lines and adds it to
        /// PurchaseItems, so later percentage fees count it in their base.
        /// </summary>
        protected override void AddFee(CustomFeeModel fee)
        {
            PurchaseItemDisplayModel sale = null;
            var unitPrice = 0.0m;

            if (fee.TypeId == (int)FeeType.PercentageOfTheSubtotal)
            {
                unitPrice = GetPercentageAmountOfTheTotal(fee.Value, PurchaseItems.Sum(s => s.SubTotal));
            }
            else if (fee.TypeId == (int)FeeType.PercentageOfTheTotal)
            {
                unitPrice = GetPercentageAmountOfTheTotal(fee.Value, PurchaseItems.Sum(s => s.Total));
            }
            else
            {
                // Any other fee type is taken as a fixed amount used directly as the unit price.
                unitPrice = fee.Value;
            }

            sale = GetFeeItem(fee, unitPrice);
            PurchaseItems.Add(sale);

            // Called once the line is in the collection, with the new line itself as the argument.
            sale?.ItemChanged(sale);
        }

        public override void AddFeeAppliedAutomatically()
        {
            // Only active fees flagged for auto-apply in purchases are used, in TypeId order. Each
            // percentage base also includes the auto fees added before it, so that order changes
            // the amounts.
            foreach (var fee in repository.CustomFeeRepository.Collection.Where(s => s.IsActive && s.ApplyAuto && s.ApplyInPurchases).OrderBy(s => s.TypeId))
            {
                PurchaseItemDisplayModel sale = null;

                if (fee.TypeId == (int)FeeType.PercentageOfTheSubtotal)
                {
                    sale = GetFeeItem(fee, GetPercentageAmountOfTheTotal(fee.Value, PurchaseItems.Concat(FeeItems).Sum(s => s.SubTotal)));
                }
                else if (fee.TypeId == (int)FeeType.PercentageOfTheTotal)
                {
                    sale = GetFeeItem(fee, GetPercentageAmountOfTheTotal(fee.Value, PurchaseItems.Concat(FeeItems).Sum(s => s.Total)));
                }
                else
                {
                    sale = GetFeeItem(fee, fee.Value);
                }

                FeeItems.Add(sale);
                // The fee line is not in PurchaseItems, so it gets its taxes and totals here.
                locator.Get<ITaxMethod>().CalculateTaxes(sale);
            }
        }

        public override void RefreshAuotFees()
        {
            // Clearing first keeps old auto fees out of the new percentage bases and prevents
            // duplicate fee lines.
            FeeItems.Clear();
            AddFeeAppliedAutomatically();
        }
    }
}
