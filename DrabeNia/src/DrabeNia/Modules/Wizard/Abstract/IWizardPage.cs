/*
 * Links wizard pages in both directions, so navigation follows the NextPage and PreviousPage
 * references.
 */
namespace DrabeNia.Modules.Wizard.Abstract
{
    public interface IWizardPage
    {
        IWizardPage NextPage { get; set; }
        IWizardPage PreviousPage { get; set; }
    }
}
