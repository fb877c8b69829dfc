/*
 * Exposes the packing slip title, description column and total labels as TextItem values, with an
 * Items list and SaveText.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface IPackingSlipText
    {
        List<TextItem> Items { get; }
        TextItem PackingSlipDescriptionColumn { get; }
        TextItem PackingSlipTitle { get; }
        TextItem PackingSlipTotal { get; }


        void SaveText();
    }
}
