/*
 * Contract for products; Add defaults saveChanges to true while Update and Remove default to
 * false, and AddDiscount and AddShipping take no arguments.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface IProductRepository
    {
        IEnumerable<Product> Collection { get; }
        void Add(Product p, bool saveChanges = true);
        void Update(Product p, bool saveChanges = false);
        bool Remove(Product product, bool saveChanges = false);
        void SaveChanges();
        void AddDiscount();
        void AddShipping();
    }
}
