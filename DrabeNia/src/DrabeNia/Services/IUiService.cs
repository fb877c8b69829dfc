/*
 * Switches the user interface to a wait cursor.
 */
namespace DrabeNia.Services
{
    public interface IUiService
    {
        void WaitCursor();
    }
}
