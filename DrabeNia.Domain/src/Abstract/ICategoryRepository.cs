/*
 * Contract for categories: a readable collection, add, update and remove with save flags
 * defaulting to false, and an explicit SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ICategoryRepository
    {
        IEnumerable<Category> Collection { get; }
        void Add(Category category, bool save = false);
        void Update(Category category, bool save = false);
        void Remove(Category category, bool saveChanges = false);
        void SaveChanges();
    }
}
