/*
 * Declares the trial-period contract: CalculateTrial returns the days left, and CanRun reports
 * whether the application may continue. TrialService implements it.
 */
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Configuration.Abstract
{
    public interface ITrialService
    {
        int CalculateTrial();
        bool CanRun { get; }
        /// <summary>
        /// SetCanRun lets callers override the result that CalculateTrial set.
        /// </summary>
        void SetCanRun(bool value);
    }
}
