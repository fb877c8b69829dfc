/*
 * Extends IFilter with flags for products, services and low-stock display.
 */
namespace FakturaMVVM.Interfaces
{
	public interface IReportsFilter : IFilter
	{
		bool DisplayProducts { get; set; }
		bool DisplayServices { get; set; }
		bool ShowStockLowLevel { get; set; }
	}
}
