/*
 * Marks whether a document item was added, changed, removed or left unchanged.
 */
namespace DrabeNia.ViewModel
{
    public enum ItemState
    {
        Added,
        Changed,
        Removed,
        Unchanged
    }
}
