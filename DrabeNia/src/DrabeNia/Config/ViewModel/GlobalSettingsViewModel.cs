/*
 * Lets the user pick the program's interface language and the language of text printed on
 * documents. The interface language comes from the application's Settings.Default and the document
 * language from IConfigurationSettings, each read lazily into a CultureInfo field on first access.
 * Setters only change that field and notify. Save writes both culture names back and informs the
 * user when the interface language differs from the stored one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Core;
using DrabeNia.Properties;
using Microsoft.Win32;

namespace DrabeNia.Config.ViewModel
{
    public class GlobalSettingsViewModel : BaseViewModel, ISettingsSave
    {
        IConfigurationSettings settings;
        private IMessageService messageService;

        CultureInfo userInterfaceLanguage;
        CultureInfo textLanguage;

        public GlobalSettingsViewModel(IConfigurationSettings settings, IMessageService messageService)
        {
            this.settings = settings;
            this.messageService = messageService;
        }

        /// <summary>
        /// Read through on every access; this view model keeps no list of its own.
        /// </summary>
        public System.Collections.Generic.IList<System.Globalization.CultureInfo> Languages
        {
            get
            {
                return Currency.Languages;
            }
        }

        public CultureInfo UserInterfaceLanguage
        {
            get 
            {
                if (userInterfaceLanguage == null)
                {
                    // GetCultureInfo throws CultureNotFoundException when the stored name is not a
                    // recognized culture name.
                    userInterfaceLanguage = CultureInfo.GetCultureInfo(Properties.Settings.Default.UserInterfaceLanguage);
                }

                return userInterfaceLanguage; 
            }
            set
            {
                userInterfaceLanguage = value;
                OnPropertyChanged("UserInterfaceLanguage");
            }
        }

        public CultureInfo TextLanguage
        {
            get
            {
                if (textLanguage == null)
                {
                    // Same lazy pattern, but loading from settings.TextOnDocumentsLanguage.
                    textLanguage = CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage);
                }

                return textLanguage; 
            }
            set
            {
                textLanguage = value;
                OnPropertyChanged("TextLanguage");
            }
        }

        /// <summary>
        /// Reads the languages through their properties, so the stored values are loaded when the
        /// getters have not been read yet, for example by the bound view.
        /// </summary>
        public void Save()
        {
            // Compares by Name before the stored value is overwritten on the next line; swapping
            // those two statements would make the message never appear.
            if (Properties.Settings.Default.UserInterfaceLanguage != UserInterfaceLanguage.Name)
            {
                messageService.ShowInformationMessage(MessageResources.Program_language_was_changed);
            }
            Properties.Settings.Default.UserInterfaceLanguage = UserInterfaceLanguage.Name;
            settings.TextOnDocumentsLanguage = TextLanguage.Name;
        }
    }
}
