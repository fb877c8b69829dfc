/*
 * Instance wrapper around the static UiServices.WaitCursor, so callers can depend on IUiService
 * instead.
 */
namespace DrabeNia.Services
{
    public class UiService : IUiService
    {
        public void WaitCursor()
        {
            UiServices.WaitCursor();
        }
    }
}
