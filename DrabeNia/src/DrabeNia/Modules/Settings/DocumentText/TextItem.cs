/*
 * Holds one caption of a document: its section, its position, the default text and an optional
 * user-chosen replacement.
 */
using Ninject;
using DrabeNia.Services;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public class TextItem
    {
        public TextItem(Section section, string position, string defaultName, string customName)
        {
            Section = section;
            this.Position = position;
            this.DefaultName = defaultName;
            this.CustomName = customName;
        }

        public Section Section { get; set; }

        public string Position { get; set; }

        public string DefaultName { get; set; }
        public string CustomName { get; set; }

        public bool? MultipleTax { get; set; }

        /// <summary>
        /// The custom name wins unless it is null or empty. For example, "" gives DefaultName,
        /// while " " (a space) is returned as the custom name.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(CustomName))
            {
                return DefaultName;
            }

            return CustomName;
        }
    }
}
