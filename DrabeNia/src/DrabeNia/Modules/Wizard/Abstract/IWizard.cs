/*
 * Pairs a wizard's WizardBase settings object with its observable list of pages.
 */
using System.Collections.ObjectModel;

namespace DrabeNia.Modules.Wizard.Abstract
{
    public interface IWizard
    {
        WizardBase Settings { get; set; }
        ObservableCollection<IWizardPage> TabPages { get; }
    }
}
