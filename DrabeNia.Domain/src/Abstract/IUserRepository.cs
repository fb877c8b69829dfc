/*
 * Contract for users with a collection, add, update, remove and SaveChanges; IRepository has no
 * property of this type.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface IUserRepository
    {
        IEnumerable<User> Collection { get; }
        void Add(User user, bool save = false);
        void Update(User user, bool save = false);
        void Remove(User user, bool saveChanges = false);
        void SaveChanges();
    }
}
