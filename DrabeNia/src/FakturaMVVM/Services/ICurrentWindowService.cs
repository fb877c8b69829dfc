/*
 * Closes the current window and returns its parent as an untyped object.
 */
namespace FakturaMVVM.Services
{
    public interface ICurrentWindowService
    {
        void CloseWindow();
        object GetParent();
    }
}
