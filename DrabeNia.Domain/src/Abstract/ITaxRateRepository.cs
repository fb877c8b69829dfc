/*
 * Contract for tax rates; Add returns an int, Remove a bool, and the parameterless ChangeDefault
 * and DefaultOrFirst complete it, the latter returning a TaxRate.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ITaxRateRepository
    {
        IEnumerable<TaxRate> Collection { get; }
        int Add(TaxRate taxRate, bool save = false);
        void Update(TaxRate c, bool save = false);
        bool Remove(TaxRate taxRate, bool saveChanges = false);
        void SaveChanges();
        void ChangeDefault();
        TaxRate DefaultOrFirst();
    }
}
