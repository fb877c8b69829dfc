using DrabeNia.Services;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Stands for a dialog's window: records whether the view model closed it.
    /// </summary>
    /// <remarks>
    /// The message and dialog services cannot be faked here: their interfaces name WPF types,
    /// which do not load on Linux. Tests pass null for them on paths that do not show a message.
    /// </remarks>
    public class FakeWindow : ICurrentWindowService
    {
        public bool Closed { get; private set; }

        public void CloseWindow() => Closed = true;

        public object GetParent() => null;
    }
}
