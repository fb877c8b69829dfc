/*
 * Holds the caption, linked fee ID and editable flag for each of four custom fee buttons, and Save
 * serializes the whole object to a file in the company folder whose name comes from the
 * application settings. Buttons 1 to 3 start as "Button 1" to "Button 3" with fee IDs 1 to 3;
 * button 4 starts with a null name and ID.
 */
using DrabeNia.Shared.Infrastructure;
using System.IO;

namespace DrabeNia.Modules.Settings.Serializable
{
    public class CustomFeeButtonSettings : ICustomFeeButtonSettings
    {
        public string CustomFeeButton1Name { get; set; } = "Button 1";
        public string CustomFeeButton2Name { get; set; } = "Button 2";
        public string CustomFeeButton3Name { get; set; } = "Button 3";
        public string CustomFeeButton4Name { get; set; }
        public int? Button1FeeID { get; set; } = 1;
        public int? Button2FeeID { get; set; } = 2;
        public int? Button3FeeID { get; set; } = 3;
        public int? Button4FeeID { get; set; }
        public bool Button1Editable { get; set; }
        public bool Button2Editable { get; set; }
        public bool Button3Editable { get; set; }
        public bool Button4Editable { get; set; }
        public void Save()
        {
            Serialization.Serialize(Path.Combine(Shared.Paths.Instance.CompanyPath, Properties.Settings.Default.CustomFeeButtonsSettingsFileName), this);
        }
    }
}
