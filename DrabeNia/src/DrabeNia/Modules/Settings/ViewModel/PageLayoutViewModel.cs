using DrabeNia.Core;

using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// Edits page margins and paper size; nothing is persisted until Save is called. The paper size
    /// is stored as its PageMediaSizeName code with its width and height.
    /// </summary>
    public class PageLayoutViewModel : BaseViewModel, ISettingsSave
    {
        private IDocumentSettings documentSettings;

        private double marginLeft;
        private double marginRight;
        private double marginTop;
        private double marginBottom;

        private bool pageAutoMargins;
        private bool showTopMargin;
        private bool thermalPrinterMode;

        private List<string> printFormats;
        private string selectedFormat;

        private ICommand resetCommand;

        /// <summary>
        /// Margins and options are loaded here, but the paper size is read lazily from
        /// documentSettings.
        /// </summary>
        public PageLayoutViewModel(IDocumentSettings documentSettings)
        {
            this.documentSettings = documentSettings;

            this.marginLeft = documentSettings.PageMarginLeft;
            this.marginTop = documentSettings.PageMarginTop;
            this.marginRight = documentSettings.PageMarginRight;
            this.marginBottom = documentSettings.PageMarginBottom;
            this.pageAutoMargins = documentSettings.PageAutoMargins;
            this.showTopMargin = documentSettings.ShowTopMargin;
            this.thermalPrinterMode = documentSettings.ThermalPrinterMode;
        }

        public bool PageAutoMargins
        {
            get { return this.pageAutoMargins; }
            set
            {
                this.pageAutoMargins = value;
                OnPropertyChanged("PageAutoMargins");
            }
        }

        public bool ShowTopMargin
        {
            get { return this.showTopMargin; }
            set { this.showTopMargin = value; }
        }

        public bool ThermalPrinterMode
        {
            get { return this.thermalPrinterMode; }
            set { this.thermalPrinterMode = value; }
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
        /// A stored size other than A4 or A5 (a custom size) shows as A4.
        /// </summary>
        public string SelectedFormat
        {
            get
            {
                if (string.IsNullOrEmpty(this.selectedFormat))
                {
                    // Falls back to the stored page size the first time it is read.
                    this.selectedFormat = documentSettings.PageMediaSizeName == (int)PageMediaSizeName.ISOA5 ? "A5" : "A4";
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
        /// Writes the margins and page size into documentSettings, which the dialog saves with the
        /// other pages.
        /// </summary>
        public void Save()
        {
            this.documentSettings.PageMarginLeft = this.marginLeft;
            this.documentSettings.PageMarginRight = this.marginRight;
            this.documentSettings.PageMarginTop = this.marginTop;
            this.documentSettings.PageMarginBottom = this.marginBottom;
            this.documentSettings.PageAutoMargins = this.pageAutoMargins;
            this.documentSettings.ShowTopMargin = this.showTopMargin;
            this.documentSettings.ThermalPrinterMode = this.thermalPrinterMode;

            // Page size in 1/96 inch follows the format: A4 is 793.7 x 1122.52 and A5 half of it.
            if (this.SelectedFormat == "A4")
            {
                this.documentSettings.PageMediaSizeName = (int)PageMediaSizeName.ISOA4;
                this.documentSettings.PageWidth = 793.7;
                this.documentSettings.PageHeight = 1122.52;
            }
            else
            {
                this.documentSettings.PageMediaSizeName = (int)PageMediaSizeName.ISOA5;
                this.documentSettings.PageWidth = 559.37;
                this.documentSettings.PageHeight = 793.7;
            }
        }
    }
}
