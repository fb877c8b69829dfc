/*
 * Describes one wizard page: its index, neighbouring indices, finish flag and activation.
 */
namespace FakturaMVVM.Config.Wizard
{
    public interface IPage
    {
        bool Finish { get; set; }
        int Index { get; set; }
        int NextIndex { get; set; }
        int PrevoiusIndex { get; set; }
        void Activate();
    }
}
