namespace FakturaMVVM.ViewModel.Wizard
{
    /// <summary>
    /// Interface defining an object having a wizard property
    /// </summary>
    public interface IWizard
    {
        /// <summary>
        /// Wizard property
        /// </summary>
        FakturaMVVM.Config.Wizard.WizardBase Wizard { get; set; }
    }
}
