/*
 * Lets the user pick a folder for external templates. The constructor copies the stored path from
 * ApplicationSettings, the SelectFolder command can replace it through a Windows Forms folder
 * dialog, and Save writes the edited path back. Until Save runs, the stored setting is untouched.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using System.Windows.Forms;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class ExternalTemplateViewModel : BaseViewModel, ISettingsSave
    {
        private ISettings settings;
        private string path;
        private bool hideBuiltInTemplates;

        public ExternalTemplateViewModel(ISettings settings)
        {
            this.settings = settings;
            this.path = settings.ApplicationSettings.ExternalTemplatesPath;
        }

        public string Path
        {
            get { return path; }
            set 
            { 
                path = value;
                // The notification lets the bound text show a folder chosen through the dialog.
                OnPropertyChanged(nameof(Path));
            }
        }

        public bool HideBuiltInTemplates
        {
            get { return hideBuiltInTemplates; }
            set { hideBuiltInTemplates = value; }
        }

        private ICommand selectFolder;

        public ICommand SelectFolder
        {
            get 
            { 
                return selectFolder ?? (selectFolder = new RelayCommand(param =>
                    {
                        FolderBrowserDialog str = new FolderBrowserDialog();
                        // The dialog result is not checked. A new dialog's SelectedPath is empty,
                        // so cancelling leaves it empty and Path keeps its current value.
                        str.ShowDialog();

                        if (!string.IsNullOrWhiteSpace(str.SelectedPath))
                        {
                            Path = str.SelectedPath;
                        }
                    }
                    )); 
            }
        }
        
        public void Save()
        {
            // Writes the field, so whatever path was typed or picked since construction is stored.
            settings.ApplicationSettings.ExternalTemplatesPath = path;
        }
    }
}
