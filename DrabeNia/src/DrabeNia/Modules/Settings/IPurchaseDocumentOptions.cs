/*
 * Exposes a single purchase document option: whether the reference number is shown.
 */
namespace DrabeNia.Modules.Settings
{
    public interface IPurchaseDocumentOptions
    {
        bool ShowReferenceNumber { get; set; }
    }
}
