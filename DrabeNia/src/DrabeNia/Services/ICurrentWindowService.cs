/*
 * Lets callers close the current window or get its parent as an untyped object.
 */
namespace DrabeNia.Services
{
    public interface ICurrentWindowService
    {
        void CloseWindow();
        object GetParent();
    }
}
