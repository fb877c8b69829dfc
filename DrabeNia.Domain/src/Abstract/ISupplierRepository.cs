/*
 * Contract for suppliers with a readable collection, add, update and a void Remove, each taking an
 * optional save flag, plus SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ISupplierRepository
    {
        IEnumerable<Supplier> Collection { get; }
        void Add(Supplier supplier, bool save = false);
        void Update(Supplier supplier, bool save = false);
        void Remove(Supplier supplier, bool saveChanges = false);
        void SaveChanges();
    }
}
