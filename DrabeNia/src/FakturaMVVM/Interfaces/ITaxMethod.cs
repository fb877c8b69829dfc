/*
 * Tax calculation contract: tax amount from a rate, quantity-based subtotal and total, and a
 * nullable price.
 */
namespace FakturaMVVM.Interfaces
{
	public interface ITaxMethod
	{
		decimal CalculateTax(decimal value, decimal taxRate);
		decimal GetSubTotal(decimal value, decimal taxRate, decimal quantity);
		decimal GetTotal(decimal value, decimal taxRate, decimal quantity);
		decimal? GetPrice(decimal? value, decimal taxRate);
	}
}
