namespace DrabeNia.Reports
{
    /// <summary>
    /// The group key of a report row: its title and the year and month (or quarter, or 0 with no
    /// grouping) it covers. Two keys with the same values are equal.
    /// </summary>
    public record RowDocument(string RowName, int Year, int Month);
}
