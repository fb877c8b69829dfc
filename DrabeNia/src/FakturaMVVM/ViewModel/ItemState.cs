/*
 * Item change states with implicit values 0 to 3, so the default is Added.
 */
namespace FakturaMVVM.ViewModel
{
    public enum ItemState
    {
        Added,
        Changed,
        Removed,
        Unchanged
    }
}
