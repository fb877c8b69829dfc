/*
 * Edits how sale document numbers are built: an optional prefix and suffix, an optional year,
 * month and day part in one of four layouts, and separators. It also previews the next number
 * under those choices. Each option setter stores its field and calls Change(DateTime.Today). That
 * call caches the padded date parts and builds an anchored pattern for the chosen layout.
 * FindNextNumber then finds one more than the highest matching existing number, and the formatted
 * text is written to Number. Save copies the fields back to the settings object and persists it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.ViewModel
{
    public class NumerationSettingsViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Settings object that the constructor reads and Save writes back. Its DocumentType also
        /// limits which sales FindNextNumber looks at.
        /// </summary>
        private INumerationSettings _numeration;
        private IRepository _repository;
        /// <summary>
        /// Layout that Change() switches on. The constructor sets it from the settings; afterwards
        /// only a layout flag being set to true changes it.
        /// </summary>
        private Numeration _numerationType;
        /// <summary>
        /// Date parts as text. Change() reads them but never sets them, so Change(DateTime) has to
        /// fill them first.
        /// </summary>
        private string year;
        private string month;
        private string day;
        /// <summary>
        /// Next sequence number. FindNextNumber writes it and Change() reads it right after each
        /// call.
        /// </summary>
        private int nb;

        #region Property

        private string number;
        /// <summary>
        /// Backing flags for the five layout choices. The constructor's switch sets exactly one of
        /// them to true.
        /// </summary>
        private bool onlyNumber, isYear, yearMonth, yearMonthDay, yearDayMonth;
        private string dateSeparator, numberSeparator, prefix, suffix;
        private bool reverseDate, numberAtTheEnd, isEnabled;

        #endregion

        #region Constructor

        /// <summary>
        /// Fields are set directly rather than through the properties. Building the dialog
        /// therefore queries no sales, and Number stays unset until a property changes or
        /// Change(DateTime) is called.
        /// </summary>
        public NumerationSettingsViewModel(INumerationSettings numerationSettings, IRepository repository)
        {
            _numeration = numerationSettings;
            _repository = repository;

            // The stored int is kept as the layout unchanged. The switch only picks which flag
            // starts checked, and any value not listed checks None.
            _numerationType = (Numeration)numerationSettings.NumerationType;
            switch (numerationSettings.NumerationType)
            {
                case (int)Numeration.Year:
                    isYear = true;
                    break;
                case (int)Numeration.YearMonth:
                    yearMonth = true;
                    break;
                case (int)Numeration.YearMonthDay:
                    yearMonthDay = true;
                    break;
                case (int)Numeration.YearDayMonth:
                    yearDayMonth = true;
                    break;
                default:
                    onlyNumber = true;
                    break;
            }

            prefix = numerationSettings.Prefix;
            suffix = numerationSettings.Suffix;
            dateSeparator = numerationSettings.DateSeparator;
            numberSeparator = numerationSettings.NumberSeparator;
            reverseDate = numerationSettings.ReverseDate;
            numberAtTheEnd = numerationSettings.NumberAtTheEnd;
        }
        #endregion

        #region View Properties

        public override string DialogTitle
        {
            get { return Resources.Numeration; }
            // Assignments are ignored; the title always comes from the resources.
            set { }
        }
        /// <summary>
        /// Option labels built by joining resource strings.
        /// </summary>
        public string YearName { get { return Resources.Number + Resources.Year; } }
        public string YearMonthName { get { return Resources.Number + Resources.Year + Resources.Month; } }
        public string YearMonthDayName { get { return Resources.Number + Resources.Year + Resources.Month + Resources.Day; } }
        public string YearDayMonthName { get { return Resources.Number + Resources.Year + Resources.Day + Resources.Month; } }
        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Setting false only clears this flag. Setting true also switches the layout and
        /// recomputes Number. None of the five layout setters clears the other four flags.
        /// </summary>
        public bool None
        {
            get { return onlyNumber; }
            set
            {
                onlyNumber = value;
                if (value == true)
                {
                    _numerationType = Numeration.Number;
                    Number = Change(DateTime.Today);
                }
            }
        }

        public bool Year
        {
            get { return isYear; }
            set
            {
                isYear = value;
                if (value == true)
                {
                    _numerationType = Numeration.Year;
                    Number = Change(DateTime.Today);
                }
            }
        }

        public bool YearMonth
        {
            get { return yearMonth; }
            set
            {
                yearMonth = value;
                if (value == true)
                {
                    _numerationType = Numeration.YearMonth;
                    Number = Change(DateTime.Today);
                }
            }
        }

        public bool YearMonthDay
        {
            get { return yearMonthDay; }
            set
            {
                yearMonthDay = value;
                if (value == true)
                {
                    _numerationType = Numeration.YearMonthDay;
                    Number = Change(DateTime.Today);
                }
            }
        }

        public bool YearDayMonth
        {
            get { return yearDayMonth; }
            set
            {
                yearDayMonth = value;
                if (value == true)
                {
                    _numerationType = Numeration.YearDayMonth;
                    Number = Change(DateTime.Today);
                }
            }
        }

        /// <summary>
        /// Each text or option setter below recomputes the preview at once, so every change runs a
        /// new search over the sales collection.
        /// </summary>
        public string DateSeparator
        {
            get { return dateSeparator; }
            set
            {
                dateSeparator = value;
                Number = Change(DateTime.Today);
            }
        }

        public string NumberSeparator
        {
            get { return numberSeparator; }
            set
            {
                numberSeparator = value;
                Number = Change(DateTime.Today);
            }
        }

        public string Prefix
        {
            get { return prefix; }
            set
            {
                prefix = value;
                Number = Change(DateTime.Today);
            }
        }

        public string Suffix
        {
            get { return suffix; }
            set
            {
                suffix = value;
                Number = Change(DateTime.Today);
            }
        }

        public bool ReverseDate
        {
            get { return reverseDate; }
            set
            {
                reverseDate = value;
                Number = Change(DateTime.Today);
            }
        }

        public bool NumberAtTheEnd
        {
            get { return numberAtTheEnd; }
            set
            {
                numberAtTheEnd = value;
                Number = Change(DateTime.Today);
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            // Plain stored flag; this setter raises no PropertyChanged.
            set { isEnabled = value; }
        }
        #endregion

        #region Command

        private ICommand saveCommand;

        /// <summary>
        /// Created on first read and then reused. The command saves the settings before closing.
        /// CurrentWindowService is never assigned in this class, so it must be set before the
        /// command runs.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(param =>
                    {
                        Save();
                        CurrentWindowService.CloseWindow();
                    });
                }
                return saveCommand;
            }
        }

        #endregion

        #region ViewmModel Stuff

        /// <summary>
        /// Builds a pattern for existing numbers of the current layout, finds the highest number in
        /// use and formats the next one. The text around the digits is escaped and matched
        /// literally, so a prefix such as "F.", "A/" or "F(" matches only itself.
        /// </summary>
        private string Change()
        {
            string result = null;
            // Matches digits of any length, including none. An existing number made only of the
            // surrounding text therefore also matches, and it parses to nothing.
            string _number = "[0-9]*";
            Regex _regex = null;

            // Null or empty prefix and suffix become empty strings so they can be concatenated and
            // escaped. The property getters return these same fields, so Suffix and suffix agree
            // from here on.
            if (string.IsNullOrEmpty(Prefix))
                prefix = "";
            if (string.IsNullOrEmpty(Suffix))
                suffix = "";
            switch (_numerationType)
            {
                case Numeration.Number: //***Options a:0001
                    // Example with prefix "F" and no suffix. The pattern is ^F[0-9]*$, and
                    // existing "F9" and "F10" both match. FindNextNumber picks "F10", cuts one
                    // character, parses 10 and yields 11, so the result is "F11". The number is
                    // written without leading zeros.
                    _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(suffix) + "$");
                    FindNextNumber(_regex, prefix, suffix);
                    result = string.Format("{0}{1}{2}", prefix, nb, suffix);
                    break;
                case Numeration.Year:
                    if (numberAtTheEnd)
                    //***Options a:2011/0001
                    {
                        // With the number at the end, everything before the digits is fixed text
                        // passed as trimStart, and the suffix alone is trimEnd.
                        _regex = new Regex("^" + Regex.Escape(prefix + year + numberSeparator) + _number + Regex.Escape(Suffix) + "$");
                        FindNextNumber(_regex, prefix + year + numberSeparator, suffix);
                        result = string.Format("{0}{1}{2}{3}{4}", prefix, year, numberSeparator, nb, suffix);
                    }
                    else
                    //***Options a:0001/2011
                    {
                        // With the number first, only the prefix comes before the digits. The
                        // separator, year and suffix together form the text cut from the end.
                        _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + year + Suffix) + "$");
                        FindNextNumber(_regex, prefix, numberSeparator + year + suffix);
                        result = string.Format("{0}{1}{2}{3}{4}", prefix, nb, numberSeparator, year, suffix);
                    }
                    break;
                case Numeration.YearMonth:
                    // ReverseDate reverses the order of the date parts. The Year layout has a
                    // single part and does not read it.
                    if (reverseDate)
                    {
                        if (numberAtTheEnd)
                        //***Options a:07/2011/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + month + dateSeparator + year + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            // The same string is escaped into the pattern and passed as trimStart.
                            // Because the anchored pattern guarantees each match starts with it,
                            // FindNextNumber can cut by length alone.
                            string trimStart = prefix + month + dateSeparator + year + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}", prefix, month, dateSeparator, year, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/07/2011
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + month + dateSeparator + year + suffix) + "$");
                            string trimEnd = numberSeparator + month + dateSeparator + year + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}", prefix, nb, numberSeparator, month, dateSeparator, year, suffix);
                        }
                    }
                    else
                    {
                        if (numberAtTheEnd)
                        //***Options a:2011/07/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + year + dateSeparator + month + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            string trimStart = prefix + year + dateSeparator + month + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}", prefix, year, dateSeparator, month, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/2011/07
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + year + dateSeparator + month + suffix) + "$");
                            string trimEnd = numberSeparator + year + dateSeparator + month + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}", prefix, nb, numberSeparator, year, dateSeparator, month, suffix);
                        }
                    }

                    break;
                // After Change(DateTime) pads them, day and month are two digits each. All numbers
                // of one day and layout share their date text and differ only in the digits.
                case Numeration.YearMonthDay:
                    if (reverseDate)
                    {
                        if (numberAtTheEnd)
                        //***Options a:31/07/2011/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + day + dateSeparator + month + dateSeparator + year + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            string trimStart = prefix + day + dateSeparator + month + dateSeparator + year + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, day, dateSeparator, month, dateSeparator, year, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/31/07/2011
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + day + dateSeparator + month + dateSeparator + year + suffix) + "$");
                            string trimEnd = numberSeparator + day + dateSeparator + month + dateSeparator + year + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, nb, numberSeparator, day, dateSeparator, month, dateSeparator, year, suffix);
                        }
                    }
                    else
                    {
                        if (numberAtTheEnd)
                        //***Options a:2011/07/31/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + year + dateSeparator + month + dateSeparator + day + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            string trimStart = prefix + year + dateSeparator + month + dateSeparator + day + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, year, dateSeparator, month, dateSeparator, day, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/2011/07/31
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + year + dateSeparator + month + dateSeparator + day + suffix) + "$");
                            string trimEnd = numberSeparator + year + dateSeparator + month + dateSeparator + day + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, nb, numberSeparator, year, dateSeparator, month, dateSeparator, day, suffix);
                        }
                    }

                    break;
                // Same structure as YearMonthDay, with day and month swapped in both the pattern
                // and the format.
                case Numeration.YearDayMonth:
                    if (reverseDate)
                    {
                        if (numberAtTheEnd)
                        //***Options a:07/31/2011/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + month + dateSeparator + day + dateSeparator + year + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            string trimStart = prefix + month + dateSeparator + day + dateSeparator + year + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, month, dateSeparator, day, dateSeparator, year, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/07/31/2011
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + month + dateSeparator + day + dateSeparator + year + suffix) + "$");
                            string trimEnd = numberSeparator + month + dateSeparator + day + dateSeparator + year + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, nb, numberSeparator, month, dateSeparator, day, dateSeparator, year, suffix);
                        }
                    }
                    else
                    {
                        if (numberAtTheEnd)
                        //***Options a:2011/31/07/0001
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix + year + dateSeparator + day + dateSeparator + month + numberSeparator) + _number + Regex.Escape(suffix) + "$");
                            string trimStart = prefix + year + dateSeparator + day + dateSeparator + month + numberSeparator;
                            FindNextNumber(_regex, trimStart, suffix);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, year, dateSeparator, day, dateSeparator, month, numberSeparator, nb, suffix);
                        }
                        else
                        //***Options a:0001/2011/31/07
                        {
                            _regex = new Regex("^" + Regex.Escape(prefix) + _number + Regex.Escape(numberSeparator + year + dateSeparator + day + dateSeparator + month + suffix) + "$");
                            string trimEnd = numberSeparator + year + dateSeparator + day + dateSeparator + month + suffix;
                            FindNextNumber(_regex, prefix, trimEnd);
                            result = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", prefix, nb, numberSeparator, year, dateSeparator, day, dateSeparator, month, suffix);
                        }
                    }

                    break;
            }
            // Null only when the layout is none of the five handled values.
            return result;
        }

        /// <summary>
        /// Sets nb to one more than the highest sequence number among sales of the configured
        /// document type whose number matches regEx. Only the lengths of trimStart and trimEnd are
        /// used, to cut the digits out of the match.
        /// </summary>
        private void FindNextNumber(Regex regEx, string trimStart, string trimEnd)
        {
            // Longest numbers sort first, then by descending text. Within one pattern all matches
            // share the surrounding text, so equal lengths mean equal digit counts, and text order
            // then matches numeric order.
            string result = (from c in _repository.SaleRepository.Collection
                             where c.Type == _numeration.DocumentType && regEx.IsMatch(c.Number)
                             orderby c.Number.Length descending, c.Number descending
                             select c.Number).FirstOrDefault();
            if (result == null)
            {
                // With no matching sale, the sequence starts at 1.
                nb = 1;
                return;
            }
            if (!string.IsNullOrEmpty(trimStart))
                result = result.Substring(trimStart.Count());
            if (!string.IsNullOrEmpty(trimEnd))
                result = result.Substring(0, result.Count() - trimEnd.Count());
            // If the digits are empty or too large for an int, TryParse sets nb to 0 and the
            // increment gives 1.
            int.TryParse(result, out nb);
            nb++;
        }

        public string Change(DateTime dateTime)
        {
            // Month and day are padded to two digits, so 7 becomes "07" while 31 stays "31". The
            // year is the plain number.
            year = dateTime.Year.ToString();
            month = dateTime.Month < 10 ? string.Format("0{0}", dateTime.Month) : dateTime.Month.ToString();
            day = dateTime.Day < 10 ? string.Format("0{0}", dateTime.Day) : dateTime.Day.ToString();
            // The calling setters assign Number again with the returned value, so PropertyChanged
            // is raised twice per change. The value returned is the field just set.
            Number = Change();
            return this.number;
        }

        /// <summary>
        /// Writes every edited field and the chosen layout back to the settings object, then calls
        /// its Save. The preview in Number is not stored.
        /// </summary>
        public void Save()
        {
            _numeration.DateSeparator = dateSeparator;
            _numeration.NumerationType = (int)_numerationType;
            _numeration.NumberSeparator = numberSeparator;
            _numeration.Prefix = prefix;
            _numeration.ReverseDate = reverseDate;
            _numeration.NumberAtTheEnd = numberAtTheEnd;
            _numeration.Suffix = suffix;
            _numeration.Save();
        }
        #endregion
    }
}
