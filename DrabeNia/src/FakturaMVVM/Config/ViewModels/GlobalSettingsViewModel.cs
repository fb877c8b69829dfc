/*
 * Lets the user pick two cultures, one for the program interface and one for text on documents,
 * from the shared Currency.Languages list. Each choice is read from stored settings on first
 * access, and Save writes both back as culture names.
 */
using System.Collections.Generic;
using System.Globalization;
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.ViewModels
{
    public class GlobalSettingsViewModel : BaseViewModel, IConfigSave
    {
        public IList<CultureInfo> Languages
        {
            get { return Currency.Languages; }
        }

        private CultureInfo userInterfaceLanguage;

        public CultureInfo UserInterfaceLanguage
        {
            get
            {
                // A value assigned through the setter is kept, and Settings is not touched until
                // Save.
                if (userInterfaceLanguage == null)
                {
                    userInterfaceLanguage = CultureInfo.GetCultureInfo(Settings.Default.UserInterfaceLanguage);
                }
                return userInterfaceLanguage;
            }
            set
            {
                userInterfaceLanguage = value;
                OnPropertyChanged("UserInterfaceLanguage");
            }
        }

        private CultureInfo textLanguage;

        public CultureInfo TextLanguage
        {
            get
            {
                if (textLanguage == null)
                {
                    textLanguage = CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage);
                }
                return textLanguage;
            }
            set
            {
                textLanguage = value;
                OnPropertyChanged("TextLanguage");
            }
        }

        public void Save()
        {
            // Save reads the backing fields, so each property must have been read or set first.
            // The names are compared before the stored value is overwritten, so the notice appears
            // only when the interface language actually changes.
            if (Settings.Default.UserInterfaceLanguage != userInterfaceLanguage.Name)
            {
                Messages.ShowInformationMessage(MessageResources.Program_language_was_changed);
            }
            Settings.Default.UserInterfaceLanguage = userInterfaceLanguage.Name;
            Configuration.Settings.TextOnDocumentsLanguage = textLanguage.Name;
        }
    }
}
