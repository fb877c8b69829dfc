/*
 * Configures four custom fee buttons. Each has a display name, an Editable flag and a nullable fee
 * ID, where null means no fee ID is set. Save persists the settings.
 */
namespace DrabeNia.Modules.Settings
{
    public interface ICustomFeeButtonSettings
    {
        bool Button1Editable { get; set; }
        int? Button1FeeID { get; set; }
        bool Button2Editable { get; set; }
        int? Button2FeeID { get; set; }
        bool Button3Editable { get; set; }
        int? Button3FeeID { get; set; }
        bool Button4Editable { get; set; }
        int? Button4FeeID { get; set; }
        string CustomFeeButton1Name { get; set; }
        string CustomFeeButton2Name { get; set; }
        string CustomFeeButton3Name { get; set; }
        string CustomFeeButton4Name { get; set; }

        void Save();
    }
}
