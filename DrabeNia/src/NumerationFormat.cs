/// <summary>
/// Identifies the three numbering formats. Values start at 1, so 0 matches none of them.
/// </summary>
public enum NumerationFormat
{
    Format1 = 1,
    Format2 = 2,
    Format3 = 3
}
