/*
 * View model for the document date format, built on the sale-document options it inherits. It
 * offers nine fixed date patterns, each previewed as today's date in the culture chosen for
 * document text, and it selects the pattern that matches the stored setting. Save runs the
 * inherited option save first, then writes the chosen pattern to the document settings and saves
 * them.
 */
using DrabeNia.Abstract;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class DocumentSettingsViewModel : SaleDocumentOptionsViewModel
    {
        private readonly ISettings settings;
        /// <summary>
        /// This is the culture of the configured document-text language, so previews read as
        /// printed dates would, for example month names under dd MMMM yyyy.
        /// </summary>
        private readonly CultureInfo cultureInfo;

        public DocumentSettingsViewModel(ISettings settings)
            : base(settings.DocumentSettings)
        {
            this.settings = settings;
            // GetCultureInfo throws when the configured name is not a known culture, so
            // construction fails before any list is built.
            cultureInfo = CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage);
        }

        private DateFormat selectedDateFormat;
        public DateFormat SelectedDateFormat
        {
            get
            {
                if (selectedDateFormat == null)
                {
                    // Single throws if the stored pattern matches none of the nine, or more than
                    // one. The lookup runs only on the first read, and assigning null through the
                    // setter makes the next read repeat it.
                    selectedDateFormat = DateFormats.Single(s => s.Format == settings.DocumentSettings.DateFormat);
                }
                return selectedDateFormat;
            }
            set
            {
                selectedDateFormat = value;
                OnPropertyChanged("SelectedDateFormat");
            }
        }

        private List<DateFormat> dateFormats;
        public List<DateFormat> DateFormats
        {
            get
            {
                if (dateFormats == null)
                {
                    // Today is read once, so every preview shows the same date. The list is built
                    // once, so the previews keep that date for the life of the view model.
                    DateTime today = DateTime.Today;

                    dateFormats = new List<DateFormat> {
                        new DateFormat
                        {
                            // Format is the pattern stored in settings and Date is its preview:
                            // for day 5 and month 3, dd/MM/yyyy renders 05/03/ and then the
                            // four-digit year. In custom patterns a slash becomes the culture's
                            // date separator, while dashes and dots are printed as they are.
                            Format = "dd MMMM yyyy",
                            Date = today.ToString("dd MMMM yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "MMMM dd yyyy",
                            Date = today.ToString("MMMM dd yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "dd/MM/yyyy",
                            Date = today.ToString("dd/MM/yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "MM/dd/yyyy",
                            Date = today.ToString("MM/dd/yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "yyyy/MM/dd",
                            Date = today.ToString("yyyy/MM/dd", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "dd-MM-yyyy",
                            Date = today.ToString("dd-MM-yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "yyyy-MM-dd",
                            Date = today.ToString("yyyy-MM-dd", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "dd.MM.yyyy",
                            Date = today.ToString("dd.MM.yyyy", cultureInfo)
                        },
                        new DateFormat
                        {
                            Format = "yyyy.MM.dd",
                            Date = today.ToString("yyyy.MM.dd", cultureInfo)
                        }
                    };
                }
                return dateFormats;
            }
        }

        public override void Save()
        {
            // The base class was given this same DocumentSettings object as its sale options, so
            // its flags are set on it before the date pattern is added and Save is called.
            base.Save();
            
            // Reading SelectedDateFormat runs the lookup if the list was never touched, so an
            // unchanged pattern is written back as stored.
            settings.DocumentSettings.DateFormat = SelectedDateFormat.Format;
            settings.DocumentSettings.Save();
        }

        /// <summary>
        /// Pairs a stored pattern with its rendered preview. ToString returns the preview, so a
        /// control that shows items by ToString displays the sample date.
        /// </summary>
        public class DateFormat
        {
            public string Format { get; set; }
            public string Date { get; set; }
            public override string ToString()
            {
                return string.Format("{0}", Date);
            }
        }
    }
}
