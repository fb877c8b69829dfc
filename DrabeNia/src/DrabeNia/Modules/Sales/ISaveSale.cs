/*
 * Declares the single operation that persists a sale document from its SaleViewModel.
 */
using DrabeNia.Modules.Sales.ViewModel;

namespace DrabeNia.Modules.Sales
{
    public interface ISaveSale
    {
        void SaveDocument(SaleViewModel documentDetailsViewModel);
    }
}
