/*
 * Declares trial operations: an int calculation, a read-only run flag with its setter, and a
 * check.
 */
namespace DrabeNia.Abstract
{
    public interface ITrialService
    {
        int CalculateTrial();

        bool CanRun { get; }

        void SetCanRun(bool value);

        bool CheckTrialVersion();
    }
}
