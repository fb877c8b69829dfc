using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Config.ViewModel
{
    /// <summary>
    /// Edits page margins and paper size; nothing is persisted until Save is called.
    /// </summary>
    public class PageLayoutViewModel : BaseViewModel, ISettingsSave
    {
        private IDocumentSettings documentSettings;

        private double marginLeft;
        private double marginRight;
        private double marginTop;
        private double marginBottom;

        private List<string> printFormats;
        private string selectedFormat;

        private ICommand resetCommand;

        /// <summary>
        /// Margins are loaded from application settings, but the paper size is read lazily from
        /// documentSettings.
        /// </summary>
        public PageLayoutViewModel(IDocumentSettings documentSettings)
        {
            this.documentSettings = documentSettings;

            this.marginLeft = DrabeNia.Properties.Settings.Default.PageMarginLeft;
            this.marginTop = DrabeNia.Properties.Settings.Default.PageMarginTop;
            this.marginRight = DrabeNia.Properties.Settings.Default.PageMarginRight;
            this.marginBottom = DrabeNia.Properties.Settings.Default.PageMarginBottom;
        }

        public double MarginLeft
        {
            get
            {
                return this.marginLeft;
            }
            set
            {
                this.marginLeft = value;
                OnPropertyChanged("MarginLeft");
            }
        }

        public double MarginRight
        {
            get
            {
                return this.marginRight;
            }
            set
            {
                this.marginRight = value;
                OnPropertyChanged("MarginRight");
            }
        }

        public double MarginTop
        {
            get
            {
                return this.marginTop;
            }
            set
            {
                this.marginTop = value;
                OnPropertyChanged("MarginTop");
            }
        }

        public double MarginBottom
        {
            get
            {
                return this.marginBottom;
            }
            set
            {
                this.marginBottom = value;
                OnPropertyChanged("MarginBottom");
            }
        }

        /// <summary>
        /// Fixed list of the paper sizes offered; the selection must be one of these strings.
        /// </summary>
        public List<string> PrintFormats
        {
            get
            {
                if (this.printFormats == null)
                {
                    this.printFormats = new List<string> { "A4", "A5" };
                }

                return this.printFormats;
            }
        }

        /// <summary>
        /// Keeps the value exactly as chosen; Save compares it to the literal "A4".
        /// </summary>
        public string SelectedFormat
        {
            get
            {
                if (string.IsNullOrEmpty(this.selectedFormat))
                {
                    // Falls back to the stored page size the first time it is read; First()
                    // requires that size to be "A4" or "A5", otherwise it throws.
                    this.selectedFormat = this.PrintFormats.Where(s => s == documentSettings.PageSize).First();
                }

                return this.selectedFormat;
            }
            set
            {
                this.selectedFormat = value;
                OnPropertyChanged("SelectedFormat");
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                if (this.resetCommand == null)
                {
                    // Sets through the properties, not the fields, so bound controls refresh.
                    // Values are the default margins: 40 left, 20 on the other sides.
                    this.resetCommand = new RelayCommand(param =>
                    {
                        this.MarginLeft = 40;
                        this.MarginTop = 20;
                        this.MarginRight = 20;
                        this.MarginBottom = 20;
                    });
                }

                return this.resetCommand;
            }
        }

        /// <summary>
        /// Writes the margins into Settings.Default only; saving that store to disk happens
        /// elsewhere.
        /// </summary>
        public void Save()
        {
            DrabeNia.Properties.Settings.Default.PageMarginLeft = this.marginLeft;
            DrabeNia.Properties.Settings.Default.PageMarginRight = this.marginRight;
            DrabeNia.Properties.Settings.Default.PageMarginTop = this.marginTop;
            DrabeNia.Properties.Settings.Default.PageMarginBottom = this.marginBottom;

            this.documentSettings.PageSize = this.selectedFormat;
            // Page height follows the format: "A4" gives 1056 and any other value gives 528, which
            // is half of A4.
            if (this.selectedFormat == "A4")
            {
                this.documentSettings.PageHeight = 1056;
            }
            else
            {
                this.documentSettings.PageHeight = 528;
            }
        }
    }
}
