/*
 * Describes a text label on a document by its section and position, keeping a default wording and
 * an optional custom one.
 */
using System;
using System.Windows;

namespace FakturaMVVM.Config
{
    public class TextItem
    {
        public Enum.Section Section { get; set; }
        public string Position { get; set; }
        public string DefaultName { get; set; }
        public string CustomName { get; set; }

        public TextItem(Enum.Section section, string position, string defaultName, string customName)
        {
            this.Section = section;
            Position = position;
            DefaultName = defaultName;
            CustomName = customName;
        }


        public override string ToString()
        {
            // A null or empty custom name falls back to the default, so clearing CustomName
            // restores DefaultName.
            if (string.IsNullOrEmpty(CustomName))
                return DefaultName;
            else
                return CustomName;
        }
    }
}
