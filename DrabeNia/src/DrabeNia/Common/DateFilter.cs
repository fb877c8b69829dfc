using DrabeNia.Abstract;
using DrabeNia.Core;
using System;

namespace DrabeNia.Common
{
    /// <summary>
    /// The date range of a list or report. Both bounds start empty, meaning open; each change
    /// calls Refresh, when the owner has set one, so the owner reloads at once.
    /// </summary>
    public class DateFilter : BaseViewModel
    {
        private DateTime? dateFrom;
        private DateTime? dateTo;

        /// <summary>
        /// Its owners pass their settings; the range itself reads none of them.
        /// </summary>
        public DateFilter(ISettings settings)
        {
        }

        /// <summary>
        /// Called with a zero delay after either bound changes.
        /// </summary>
        public Action<int> Refresh { get; set; }

        public DateTime? DateFrom
        {
            get => dateFrom;
            set
            {
                dateFrom = value;
                OnPropertyChanged("DateFrom");
                Refresh?.Invoke(0);
            }
        }

        public DateTime? DateTo
        {
            get => dateTo;
            set
            {
                dateTo = value;
                OnPropertyChanged("DateTo");
                Refresh?.Invoke(0);
            }
        }
    }
}
