/*
 * Contract for salesmen: a readable collection, add and update with optional save, a
 * bool-returning Remove, and an explicit SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ISalesmenRepository
    {
        IEnumerable<Salesman> Collection { get; }
        void Add(Salesman salesman, bool save = false);
        void Update(Salesman c, bool save = false);
        bool Remove(Salesman salesman, bool saveChanges = false);
        void SaveChanges();
    }
}
