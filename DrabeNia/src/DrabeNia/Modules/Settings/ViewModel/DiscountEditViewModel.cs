/*
 * Backs the dialog that defines a discount or fee: its name, value, type, calculation method and
 * placement, plus where it applies. Each dialog gets its own fixed option lists with localized
 * names. Saving closes the window only once a name, a calculation method and a placement are
 * chosen. The chosen values stay on the view model for the caller to read after the dialog closes.
 */
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class DiscountEditViewModel : BaseDialogViewModel
    {
        public DiscountEditViewModel()
        {
            // New lists are built for each dialog instance, so the selected items always come from
            // this dialog's own lists.
            FeeTypes = new FeeTypes();
            CalculationMethods = new FeeCalculationMethods();
            Placements = new FeePlacements();
        }

        /// <summary>
        /// Defaults to the localized "Fee" title, and a caller can replace it.
        /// </summary>
        public override string DialogTitle { get; set; } = Resources.Fee;

        public List<FeeTypeModel> FeeTypes { get; set; }

        public FeeTypeModel SelectedFeeType { get; set; }

        public List<CalculationMethodModel> CalculationMethods { get; set; }

        private CalculationMethodModel selectedCalculationMethod;

        public CalculationMethodModel SelectedCalculationMethod
        {
            get { return selectedCalculationMethod; }
            set
            {
                selectedCalculationMethod = value;
                OnPropertyChanged("SelectedCalculationMethod");
            }
        }
        public List<Placement> Placements { get; set; }

        public Placement SelectedPlacement { get; set; }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;

                OnPropertyChanged("Name");
            }
        }

        private decimal value;

        public decimal Value
        {
            get { return value; }
            set
            {
                // The backing field is also called value, so the setter needs this. to tell it
                // apart from the value keyword. In the getter, value means the field.
                this.value = value;

                OnPropertyChanged("Value");
            }
        }

        private bool applyAuto;

        public bool ApplyAuto
        {
            get { return applyAuto; }
            set
            {
                applyAuto = value;
            }
        }

        private bool applyInSalesModule;

        public bool ApplyInSalesModule
        {
            get { return applyInSalesModule; }
            set
            {
                applyInSalesModule = value;
            }
        }

        private bool applyInPurchaseModule;

        public bool ApplyInPurchaseModule
        {
            get { return applyInPurchaseModule; }
            set
            {
                applyInPurchaseModule = value;
            }
        }

        private ICommand saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(param =>
                           {
                               // Closing is the whole save: the caller reads the entered fields
                               // from this view model. The condition below keeps the command
                               // disabled while Name is empty or no calculation method or
                               // placement is selected. A fee type is not required.
                               CurrentWindowService.CloseWindow();
                           },
                           param => !String.IsNullOrEmpty(Name) &&
                                    selectedCalculationMethod != null &&
                                    SelectedPlacement != null));
            }
        }

    }

    public class FeeTypes : List<FeeTypeModel>
    {
        public FeeTypes()
        {
            // Type 1 is a discount and type 2 is a fee. These ids are the values stored in TypeId.
            Add(new FeeTypeModel { TypeId = 1, Name = Resources.Discount });
            Add(new FeeTypeModel { TypeId = 2, Name = Resources.Fee });
        }
    }

    public class FeeCalculationMethods : List<CalculationMethodModel>
    {
        public FeeCalculationMethods()
        {
            // Pairs each FeeType value with its display name: a fixed amount, a percentage of the
            // subtotal or a percentage of the total.
            Add(new CalculationMethodModel { CalculationMethod = FeeType.FixedAmunt, Name = Resources.FixedAmount });
            Add(new CalculationMethodModel { CalculationMethod = FeeType.PercentageOfTheSubtotal, Name = Resources.Percentage_of_the_Subtotal });
            Add(new CalculationMethodModel { CalculationMethod = FeeType.PercentageOfTheTotal, Name = Resources.Percentage_of_the_Total });
        }
    }

    public class FeePlacements : List<Placement>
    {
        public FeePlacements()
        {
            // Pairs each placement type with where it shows: OnTop in the items table, Include in
            // the subtotal, Exclude after the total.
            Add(new Placement { Type = FeePlacementType.OnTop, Name = Resources.In_items_table });
            Add(new Placement { Type = FeePlacementType.Include, Name = Resources.In_subtotal });
            Add(new Placement { Type = FeePlacementType.Exclude, Name = Resources.After_total });
        }
    }

    public class FeeTypeModel
    {
        public int TypeId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns Name, so lists that show items by their ToString display the localized name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class CalculationMethodModel
    {

        public FeeType CalculationMethod { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Placement
    {
        public FeePlacementType Type { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
