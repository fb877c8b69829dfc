/*
 * Manages three packing-slip labels (title, description column and total) directly on
 * BaseDocumentText, without the shared sales-document labels. Reading Items first builds the list
 * and fills the three fields. SaveText then copies each CustomName into documentSettings, and it
 * throws on a null field if neither Items nor the properties have been read.
 */
using System.Collections.Generic;
namespace DrabeNia.Modules.Settings.DocumentText;

public class PackingSlipText : BaseDocumentText, IPackingSlipText
{
    private List<TextItem> items;
    private TextItem packingSlipTitle;
    private TextItem packingSlipDescriptionColumn;
    private TextItem packingSlipTotal;

    public PackingSlipText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
    }

    public List<TextItem> Items => items ?? (items = new List<TextItem>
            { PackingSlipTitle, PackingSlipDescriptionColumn, PackingSlipTotal });

    public TextItem PackingSlipTitle => packingSlipTitle =
        GetDocumentText(Section.PackingSlip, PlaceType.Title, nameof(PackingSlipTitle),
            documentSettings.PackingSlipTitle);

    /// <summary>
    /// The resource key "PackingSlipDescription" is a literal that differs from the property name,
    /// so renaming the property leaves the key unchanged.
    /// </summary>
    public TextItem PackingSlipDescriptionColumn => packingSlipDescriptionColumn =
                GetDocumentText(Section.PackingSlip, PlaceType.Column, "PackingSlipDescription", documentSettings.PackingSlipDescriptionColumn);

    public TextItem PackingSlipTotal => packingSlipTotal =
        GetDocumentText(Section.PackingSlip, PlaceType.Summary, nameof(PackingSlipTotal),
            documentSettings.PackingSlipTotal);

    public void SaveText()
    {
        documentSettings.PackingSlipTitle = packingSlipTitle.CustomName;
        documentSettings.PackingSlipDescriptionColumn = packingSlipDescriptionColumn.CustomName;
        documentSettings.PackingSlipTotal = packingSlipTotal.CustomName;
    }
}
