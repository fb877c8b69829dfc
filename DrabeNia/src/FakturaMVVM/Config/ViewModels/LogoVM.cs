/*
 * Backs the logo settings page: choosing an image file, previewing it, and setting its height and
 * horizontal alignment. Height and image are loaded lazily from Configuration.Settings and
 * Configuration.FullLogoPath. Alignment is read in the constructor and exposed both as a
 * HorizontalAlignment and as three flags for left, center and right. Uploading only previews the
 * image and remembers its path; Save then copies that file over the stored logo and writes height
 * and alignment back to the settings.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using FakturaMVVM.Core;
    using FakturaMVVM.Interfaces;

    using Microsoft.Win32;

    public class LogoVM : BaseViewModel, IConfigSave
    {
        private string logoSourcePath;

        private string logoFileName;

        private bool? userClick;

        private double? logoHeight;

        private HorizontalAlignment logoHorizontalAllignment;

        /// <summary>
        /// Only a true assignment changes the alignment, and this class never clears the other two
        /// flags. The alignment therefore follows whichever flag was most recently set to true.
        /// </summary>
        private bool alignLeft;

        private bool alignCenter;

        private bool alignRight;

        private BitmapSource logoImage;

        private ICommand uploadLogoCommand;
        
        public double LogoHeight
        {
            get
            {
                // Loaded once from the settings. A height the user enters replaces it, and Save
                // writes it back.
                if (!this.logoHeight.HasValue)
                {
                    this.logoHeight = Configuration.Settings.LogoHeight;
                }

                return this.logoHeight.Value;
            }

            set
            {
                this.logoHeight = value;
                this.OnPropertyChanged("LogoHeight");
            }
        }

        public HorizontalAlignment LogoHorizontalAllignment
        {
            get
            {
                return this.logoHorizontalAllignment;
            }

            set
            {
                this.logoHorizontalAllignment = value;
                this.OnPropertyChanged("LogoHorizontalAllignment");
            }
        }

        public bool AlignLeft
        {
            get
            {
                return this.alignLeft;
            }

            set
            {
                this.alignLeft = value;
                this.OnPropertyChanged("AlignLeft");
                if (value)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Left;
                }
            }
        }

        public bool AlignCenter
        {
            get
            {
                return this.alignCenter;
            }

            set
            {
                this.alignCenter = value;
                this.OnPropertyChanged("AlignCenter");
                if (value)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Center;
                }
            }
        }

        public bool AlignRight
        {
            get
            {
                return this.alignRight;
            }

            set
            {
                this.alignRight = value;
                this.OnPropertyChanged("AlignRight");
                if (value)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Right;
                }
            }
        }

        public BitmapSource LogoImage
        {
            get
            {
                // If LoadLogo returns null, the field stays null and the next read tries to load
                // again.
                if (this.logoImage == null)
                {
                    this.logoImage = Configuration.LoadLogo(Configuration.FullLogoPath);
                }

                return this.logoImage;
            }

            set
            {
                this.logoImage = value;
                this.OnPropertyChanged("LogoImage");
            }
        }

        public ICommand UploadLogoCommand
        {
            get
            {
                if (this.uploadLogoCommand == null)
                {
                    this.uploadLogoCommand = new RelayCommand(
                        param =>
                            {
                                var openFileDialog = new OpenFileDialog();
                                // The filter string is a list of description|pattern pairs.
                                // FilterIndex is 1-based, so 6 preselects the sixth pair, Image
                                // files.
                                openFileDialog.Filter =
                                    "BMP|*.bmp|GIF|*.gif|JPG|*.jpg;*.jpeg|PNG|*.png|TIFF|*.tif;*.tiff|Image files|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";
                                openFileDialog.FilterIndex = 6;
                                this.userClick = openFileDialog.ShowDialog();
                                // ShowDialog returns false or null when the user cancels; only
                                // true loads the file. The image is loaded before the path is
                                // recorded, so if LoadLogo throws, logoSourcePath is not set and
                                // Save will not copy the file.
                                if (this.userClick == true)
                                {
                                    this.LogoImage = Configuration.LoadLogo(openFileDialog.FileName);
                                    this.logoSourcePath = openFileDialog.FileName;
                                    this.logoFileName = openFileDialog.SafeFileName;
                                }
                            });
                }

                return this.uploadLogoCommand;
            }
        }

        public LogoVM()
        {
            if (!this.IsInDesignMode)
            {
                // The setting holds the enum's integer value. Setting the matching flag reassigns
                // the same alignment and raises the property notifications. A value other than
                // Left, Center or Right, such as Stretch, sets no flag.
                this.logoHorizontalAllignment = (HorizontalAlignment)Configuration.Settings.LogoHorizontalAlignment;

                if (this.logoHorizontalAllignment == HorizontalAlignment.Left)
                {
                    this.AlignLeft = true;
                }
                else if (this.logoHorizontalAllignment == HorizontalAlignment.Center)
                {
                    this.AlignCenter = true;
                }
                else if (this.logoHorizontalAllignment == HorizontalAlignment.Right)
                {
                    this.AlignRight = true;
                }
            }
        }

        private void SaveLogo()
        {
            // The path is empty when no file was chosen on this instance, and then the existing
            // logo file is left untouched. Copy overwrites the destination, and if it throws,
            // height and alignment are not saved.
            if (!string.IsNullOrEmpty(this.logoSourcePath))
            {
                File.Copy(this.logoSourcePath, Configuration.FullLogoPath, true);
            }

            Configuration.Settings.LogoHeight = this.LogoHeight;
            Configuration.Settings.LogoHorizontalAlignment = (int)this.LogoHorizontalAllignment;
        }

        public void Save()
        {
            this.SaveLogo();
        }
    }
}
