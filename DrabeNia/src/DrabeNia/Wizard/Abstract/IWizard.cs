/*
 * A wizard: its settings plus the observable list of pages it shows.
 */
using System.Collections.ObjectModel;

namespace DrabeNia.Wizard.Abstract
{
    public interface IWizard
    {
        WizardBase Settings { get; set; }

        ObservableCollection<IWizardPage> TabPages { get; }
    }
}
