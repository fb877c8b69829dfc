/*
 * Finds the unit price a customer last paid for a product. It joins sales to their detail lines
 * through the repository collections and keeps rows matching both ids. The rows are ordered newest
 * sale first, and the first row's unit price is returned, or null when the customer never bought
 * the product.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using System.Linq;

namespace DrabeNia.Common
{
    public class QuerryRepository : IQuerryRepository
    {
        private readonly IRepository _repository;
        private readonly ISettings _settings;

        public QuerryRepository(IRepository repository, ISettings settings)
        {
            _repository = repository;
            _settings = settings;
        }

        public decimal? GetLastProductPriceForCustomer(int productId, int customerId)
        {
            decimal? price = null;

            // Example: two matching sales, the older at 10.00 and the newer at 12.50, give 12.50.
            // When two sales share the latest date, this ordering does not fix which one wins.
            var result = (from s in _repository.SaleRepository.Collection
                          join i in _repository.SaleDetailRepository.Collection on s.Id equals i.SaleId
                          where s.CustomerId == customerId && i.ProductId == productId
                          orderby s.SaleDate descending
                          select new { s, i }).FirstOrDefault();

            if (result != null)
                price = result.i.UnitPrice;

            return price;
        }
    }
}
