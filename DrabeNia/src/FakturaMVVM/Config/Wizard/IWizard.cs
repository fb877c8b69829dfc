/*
 * Exposes the settings object that the wizard pages fill in.
 */
namespace FakturaMVVM.Config.Wizard
{
    public interface IWizard
	{
        WizardBase Wizard { get; set; }
    }
}
