/*
 * A wizard page linked to its next and previous pages, forming a chain.
 */
namespace DrabeNia.Wizard.Abstract
{
    public interface IWizardPage
    {
        IWizardPage NextPage { get; set; }

        IWizardPage PreviousPage { get; set; }
    }
}
