/*
 * Represents one caption on a document: its section, position, built-in default text and optional
 * custom text. ToString shows the custom text when present and the default otherwise.
 */
namespace DrabeNia.Config.DocumentText
{
    public class TextItem
    {
        public Section Section { get; set; }

		public string Position { get; set; }

		public string DefaultName { get; set; }

		public string CustomName { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned.
        /// </summary>
        public bool? MultipleTax { get; set; }

        public TextItem(Section section, string position, string defaultName, string customName)
        {
            this.Section = section;
            this.Position = position;
            this.DefaultName = defaultName;
            this.CustomName = customName;
        }

        public override string ToString()
        {
            // Null or empty counts as absent: CustomName "" with DefaultName "Total" returns
            // "Total".
            if (string.IsNullOrEmpty(this.CustomName))
            {
                return this.DefaultName;
            }

            return this.CustomName;
        }
    }
}
