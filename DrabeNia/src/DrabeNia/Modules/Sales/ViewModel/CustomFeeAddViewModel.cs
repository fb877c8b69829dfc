/*
 * Offers the active custom fees from the repository and preselects the first one, so the dialog
 * opens with a choice already made. OK only closes the window; the caller reads SelectedFee
 * afterwards to learn which fee was picked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Sales.ViewModel
{
    /// <summary>
    /// Lets the user pick one of the active custom fees for an editable fee button.
    /// </summary>
    public class CustomFeeAddViewModel : BaseDialogViewModel
    {
        private ICommand okCommand;

        public CustomFeeAddViewModel(IRepository repository)
        {
            Fees = repository.CustomFeeRepository.Collection.Where(s => s.IsActive).ToList();
            SelectedFee = Fees.FirstOrDefault();
        }

        public override string DialogTitle { get; set; } = Resources.Select_fee;

        public IEnumerable<CustomFeeModel> Fees { get; }

        public CustomFeeModel SelectedFee { get; set; }

        public ICommand OkCommand
        {
            get
            {
                // OK stays disabled while SelectedFee is null. That is the starting state when no
                // fee is active, because FirstOrDefault then returns null.
                return okCommand ?? (okCommand = new RelayCommand(param => CurrentWindowService.CloseWindow(), param => SelectedFee != null));
            }
        }
    }
}
