/*
 * Contract for payment methods: a readable collection, add and update with optional save, a Remove
 * that returns a bool, and SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface IPaymentMethodRepository
    {
        IEnumerable<PaymentMethod> Collection { get; }
        void Add(PaymentMethod paymentMethod, bool save = false);
        void Update(PaymentMethod c, bool save = false);
        bool Remove(PaymentMethod paymentMethod, bool saveChanges = false);
        void SaveChanges();
    }
}
