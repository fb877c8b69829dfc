namespace FakturaMVVM.ViewModel.Wizard
{
    /// <summary>
    /// Interface defining a wizard page
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>
        /// Gets or sets the boolean value which tells if the current wizard page should move next.
        /// </summary>
        bool NextPage { get; set; }
    }
}
