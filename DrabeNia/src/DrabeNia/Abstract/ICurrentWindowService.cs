/*
 * Lets a view model close its own window or get its parent.
 */
namespace DrabeNia.Abstract
{
    public interface ICurrentWindowService
    {
        void CloseWindow();

        object GetParent();
    }
}
