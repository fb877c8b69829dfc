/*
 * Extends IFilter with one flag for showing all statement transactions.
 */
namespace FakturaMVVM.Interfaces
{
	public interface IStatementFilter : IFilter
	{
		bool ShowAllTransactions { get; set; }
	}
}
