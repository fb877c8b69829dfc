/*
 * Extends the date and contractor filter with a flag for showing all transactions.
 */
namespace DrabeNia.Abstract
{
    public interface IStatementFilter : IFilter
    {
        bool ShowAllTransactions { get; set; }
    }
}
