/*
 * Edits application-wide choices: interface language, document text language, calendar type, and
 * application font family and size. The interface language and font come from the application's
 * Properties.Settings defaults, while the document language and calendar come from
 * ISettings.Configuration, mostly loaded on first read. Save compares the edited languages and
 * calendar with the stored ones before overwriting them. It shows a notice when the interface
 * language changed and sets CalendarCultureInfo to null when the document language or calendar
 * changed.
 */
using DrabeNia.Data;
using DrabeNia.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Media;
using DrabeNia.Services;
using DrabeNia;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class GlobalSettingsViewModel : DrabeNia.Core.BaseViewModel, ISettingsSave
    {
        private DrabeNia.Abstract.ISettings _settings;
        private IMessageService messageService;
        /// <summary>
        /// Unlike the other values, the font family and size are copied from Properties.Settings
        /// here at construction, so their getters are plain field reads.
        /// </summary>
        public GlobalSettingsViewModel(DrabeNia.Abstract.ISettings settings, IMessageService messageService)
        {
            _settings = settings;
            this.messageService = messageService;
            fontFamily = new FontFamily(DrabeNia.Properties.Settings.Default.ApplicationFontFamily);
            fontSize = DrabeNia.Properties.Settings.Default.ApplicationFontSize;
        }

        private IList<CultureInfo> languages;

        /// <summary>
        /// Builds the list once and adds ku-Arab only when Windows lists it among the installed
        /// Win32 cultures. Each read then returns a new list sorted by DisplayName, so the order
        /// follows the names as displayed.
        /// </summary>
        public IList<CultureInfo> Languages
        {
            get
            {
                
                if (languages == null)
                {
                    languages = new List<CultureInfo>
                    {
                        new CultureInfo("en-GB"),
                        new CultureInfo("en-US"),
                        new CultureInfo("es-ES"),
                        new CultureInfo("de-DE"),
                        new CultureInfo("pl-PL"),
                        new CultureInfo("it-IT"),
                        new CultureInfo("nl-BE"),
                        new CultureInfo("ro-RO"),
                        new CultureInfo("ar-SA"),
                        new CultureInfo("pt-PT"),
                        new CultureInfo("fr-FR"),
                        new CultureInfo("sr-Latn-RS"),
                        new CultureInfo("fa-IR"),
                        new CultureInfo("el-GR"),
                        new CultureInfo("tr-TR"),
                        new CultureInfo("da-DK"),
                        new CultureInfo("sk-SK"),
                        new CultureInfo("he-IL"),
                        new CultureInfo("sq-AL"),
                        new CultureInfo("et-EE"),
						new CultureInfo("ur-PK"),
						new CultureInfo("my-MM") };

                    bool isCurdish = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures).Where(s => s.Name == "ku-Arab").Any();
                    if (isCurdish)
                        languages.Add(new CultureInfo("ku-Arab"));
                }

                return languages.OrderBy(s => s.DisplayName).ToList();
            }
        }


        private CultureInfo userInterfaceLanguage;

        public CultureInfo UserInterfaceLanguage
        {
            get
            {
                if (userInterfaceLanguage == null)
                {
                    userInterfaceLanguage = CultureInfo.GetCultureInfo(DrabeNia.Properties.Settings.Default.UserInterfaceLanguage);
                }
                return userInterfaceLanguage;
            }
            set
            {
                userInterfaceLanguage = value;
                OnPropertyChanged("UserInterfaceLanguage");
            }
        }

        private CultureInfo textOnDocumentsLanguage;

        /// <summary>
        /// Setting this also raises CalendarVisibility, because that property is computed from the
        /// document language field.
        /// </summary>
        public CultureInfo TextLanguage
        {
            get
            {
                if (textOnDocumentsLanguage == null)
                {
                    textOnDocumentsLanguage = CultureInfo.GetCultureInfo(_settings.Configuration.TextOnDocumentsLanguage);
                }
                return textOnDocumentsLanguage;
            }
            set
            {
                textOnDocumentsLanguage = value;
                OnPropertyChanged("CalendarVisibility");
                OnPropertyChanged("TextLanguage");
            }
        }

        private FontFamily fontFamily;
        public FontFamily FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        private double fontSize;
        public double FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

		private CalendarType selectedCalendar;
		/// <summary>
		/// On first read, picks the Calendars entry whose CalendarID equals the stored
		/// CalendarType. If none matches, FirstOrDefault yields null and the lookup runs again on
		/// the next read; the setter raises no notification.
		/// </summary>
		public CalendarType SelectedCalendar
		{
			get
			{
				if (selectedCalendar == null)
					selectedCalendar = Calendars.Where(x => x.CalendarID == _settings.Configuration.CalendarType).FirstOrDefault();
				return selectedCalendar;
			}
			set
			{
				selectedCalendar = value;
			}
		}

		private List<CalendarType> calendarTypes;
		/// <summary>
		/// Three fixed choices with IDs 0, 1 and 2; only entry 0 takes its name from Resources.
		/// </summary>
		public List<CalendarType> Calendars
		{
			get
			{
				if (calendarTypes == null)
				{
					calendarTypes = new List<CalendarType>()
					{
						new CalendarType(){ CalendarID = 0, Name = Resources.Default },
						new CalendarType(){ CalendarID = 1, Name = "Gregorian" },
						new CalendarType(){ CalendarID = 2, Name = "Hijri" }
					};
		
				}
				return calendarTypes;
			}
		}

		public class CalendarType
		{
			public int CalendarID { get; set; }
			public string Name { get; set; }

			/// <summary>
			/// Returning Name lets controls that show items through ToString display the calendar's
			/// name.
			/// </summary>
			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// True when CalendarExists, called on the document language, accepts a HijriCalendar.
		/// </summary>
		public bool CalendarVisibility
		{
			get
			{
				Calendar c = new HijriCalendar();
				if (textOnDocumentsLanguage.CalendarExists(c))
				{
					return true;
				}
				return false;
			}
		}

		private ICommand resetCommand;

		/// <summary>
		/// Created once, on first read. The action writes "Segoe UI" and size 12 into
		/// Properties.Settings and into this view model; the chained assignment stores 12 in the
		/// settings first, then passes it to FontSize.
		/// </summary>
		public ICommand ResetCommand
		{
			get
			{
				return resetCommand ?? (resetCommand = new DrabeNia.RelayCommand(param =>
				{
					DrabeNia.Properties.Settings.Default.ApplicationFontFamily = "Segoe UI";
					FontFamily = new FontFamily(DrabeNia.Properties.Settings.Default.ApplicationFontFamily);
					FontSize = DrabeNia.Properties.Settings.Default.ApplicationFontSize = 12;

				}, null));
			}
		}

        #region ISettingsSave Members

        /// <summary>
        /// The notice check runs before the new interface language name is stored, since comparing
        /// afterwards would find no change. For example, stored "en-GB" and chosen "de-DE" shows
        /// the notice and then stores "de-DE".
        /// </summary>
        public void Save()
        {
            if (DrabeNia.Properties.Settings.Default.UserInterfaceLanguage != userInterfaceLanguage.Name)
            {
                messageService.ShowInformationMessage(MessageResources.Program_language_was_changed);
            }

			// This check also comes before TextOnDocumentsLanguage is overwritten below.
			// CalendarType is written only when the language or calendar differs, and
			// CalendarCultureInfo is set to null only in that case.
			if (_settings.Configuration.TextOnDocumentsLanguage != textOnDocumentsLanguage.Name || _settings.Configuration.CalendarType != SelectedCalendar.CalendarID)
			{
				_settings.Configuration.CalendarType = SelectedCalendar.CalendarID;
				_settings.CalendarCultureInfo = null;
            }
            DrabeNia.Properties.Settings.Default.UserInterfaceLanguage = userInterfaceLanguage.Name;
            _settings.Configuration.TextOnDocumentsLanguage = textOnDocumentsLanguage.Name;
            // The font family is stored in its string form, the same form the constructor passes
            // back to new FontFamily.
            DrabeNia.Properties.Settings.Default.ApplicationFontFamily = FontFamily.ToString();
            DrabeNia.Properties.Settings.Default.ApplicationFontSize = FontSize;
        }

        #endregion
    }
}
