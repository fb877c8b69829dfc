/*
 * Holds the numbering format for one document type, fixed by a read-only DocumentType. It covers
 * separators, prefix, suffix, a numeration type code, date order and number position, all saved
 * through ISettingsSave.
 */
using DrabeNia.Data;
namespace DrabeNia.Modules.Settings
{
    public interface INumerationSettings : ISettingsSave
    {
        DocumentType DocumentType { get; }
        string DateSeparator { get; set; }
        string NumberSeparator { get; set; }
        string Prefix { get; set; }
        string Suffix { get; set; }
        int NumerationType { get; set; }
        bool ReverseDate { get; set; }
        bool NumberAtTheEnd { get; set; }
    }
}
