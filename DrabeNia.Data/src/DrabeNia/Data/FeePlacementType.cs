namespace DrabeNia.Data
{
    /// <summary>
    /// Where a line or fee counts on a document (the PlacementId stored with a fee): a line in the
    /// items table, a fee added in the subtotal, or a fee added after the total.
    /// </summary>
    public enum FeePlacementType
    {
        OnTop = 1,
        Include = 2,
        Exclude = 3
    }
}
