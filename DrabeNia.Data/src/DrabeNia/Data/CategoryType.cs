namespace DrabeNia.Data
{
    /// <summary>
    /// The TypeID stored with each category.
    /// </summary>
    public enum CategoryType
    {
        Product = 1,
        Customer = 2,
        Expense = 3
    }
}
