/*
 * Contract for packing-slip labels: title, description column and total as TextItem entries, plus
 * an Items list and a save method.
 */
namespace DrabeNia.Config.DocumentText
{
    public interface IPackingSlipText
    {
        System.Collections.Generic.List<TextItem> Items { get; }
        TextItem PackingSlipDescriptionColumn { get; }
        TextItem PackingSlipTitle { get; }
        TextItem PackingSlipTotal { get; }

        void SaveText();
    }
}
