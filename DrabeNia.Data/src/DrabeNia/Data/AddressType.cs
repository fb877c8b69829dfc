namespace DrabeNia.Data
{
    /// <summary>
    /// The TypeID stored with each address: a sale's billing (1) and delivery (2) address, a
    /// purchase's own (3) and delivery (4) address.
    /// </summary>
    public enum AddressType
    {
        Billing = 1,
        Delivery = 2,
        Own = 3,
        PurchaseDelivery = 4
    }
}
