/*
 * Edits the logo shown on documents: its image, height, horizontal alignment and whether it
 * replaces the default logo. Height and the replace flag load lazily from IConfigurationSettings,
 * and the image loads lazily from ILogo. The alignment is read in the constructor and mirrored
 * into three boolean flags, one per side. Choosing a file through UploadLogoCommand previews it
 * and remembers its path; nothing is stored until Save passes that path to ILogo and writes the
 * other values back to the settings.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Core;
using Microsoft.Win32;

namespace DrabeNia.Config.ViewModel
{
    public class LogoViewModel : BaseViewModel, ISettingsSave
    {
        IConfigurationSettings settings;
        ILogo logo;
        /// <summary>
        /// Path of the file picked through UploadLogoCommand; stays null until a file is chosen.
        /// </summary>
        string logoSourcePath;

        double? logoHeight;
        /// <summary>
        /// The value Save writes; the three Align flags below only feed it.
        /// </summary>
        HorizontalAlignment logoHorizontalAllignment;
        bool alignLeft;
        bool alignCenter;
        bool alignRight;

        BitmapSource logoImage;

        bool? replaceLogo;

        ICommand uploadLogoCommand;

        public LogoViewModel(IConfigurationSettings settings, ILogo logo)
        {
            this.settings = settings;
            this.logo = logo;
            // The stored integer is cast to the WPF enum, where Left is 0, Center 1, Right 2 and
            // Stretch 3; a stored Stretch sets none of the flags but is still kept and saved back.
            this.logoHorizontalAllignment = (HorizontalAlignment)settings.LogoHorizontalAlignment;

            if (this.logoHorizontalAllignment == HorizontalAlignment.Left)
            {
                // Going through the property reassigns the same alignment and raises notifications
                // for both the flag and the alignment.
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

        public double LogoHeight
        {
            get
            {
                if (!logoHeight.HasValue)
                {
                    logoHeight = settings.LogoHeight;
                }

                return logoHeight.Value;
            }
            set
            {
                logoHeight = value;
                OnPropertyChanged("LogoHeight");
            }
        }

        public HorizontalAlignment LogoHorizontalAllignment
        {
            get 
            { 
                return logoHorizontalAllignment; 
            }
            set
            {
                logoHorizontalAllignment = value;
                OnPropertyChanged("LogoHorizontalAllignment");
            }
        }

        public bool AlignLeft
        {
            get 
            { 
                return alignLeft; 
            }
            set
            {
                alignLeft = value;
                OnPropertyChanged("AlignLeft");

                // Only true moves the alignment; setting a flag to false leaves
                // LogoHorizontalAllignment and the other flags unchanged, so the alignment follows
                // the last flag set to true.
                if (value == true)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Left;
                }
            }
        }

        public bool AlignCenter
        {
            get 
            { 
                return alignCenter; 
            }
            set
            {
                alignCenter = value;
                OnPropertyChanged("AlignCenter");
                if (value == true)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Center;
                }

            }
        }

        public bool AlignRight
        {
            get 
            { 
                return alignRight; 
            }
            set
            {
                alignRight = value;
                OnPropertyChanged("AlignRight");
                if (value == true)
                {
                    this.LogoHorizontalAllignment = HorizontalAlignment.Right;
                }

            }
        }

        public BitmapSource LogoImage
        {
            get 
            {
                // Null means not loaded, so the first read asks ILogo for the current logo; after
                // an upload the field holds the chosen image instead.
                if (logoImage == null)
                {
                    logoImage = logo.Load();
                }
                
                return logoImage; 
            }
            set
            {
                logoImage = value;
                OnPropertyChanged("LogoImage");
            }
        }

        public bool ReplaceLogo
        {
            get 
            {
                if (!replaceLogo.HasValue)
                {
                    replaceLogo = settings.ReplaceDefaultLogo;
                }

                return replaceLogo.Value; 

            }
            set
            {
                replaceLogo = value;
            }
        }

        public ICommand UploadLogoCommand
        {
            get
            {
                if (uploadLogoCommand == null)
                {
                    // Created once and cached; the command parameter is ignored.
                    uploadLogoCommand = new RelayCommand(param =>
                    {
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        // Six filter entries; FilterIndex is one-based, so 6 preselects the last,
                        // combined Image files entry.
                        openFileDialog.Filter = "BMP|*.bmp|GIF|*.gif|JPG|*.jpg;*.jpeg|PNG|*.png|TIFF|*.tif;*.tiff|Image files|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";
                        openFileDialog.FilterIndex = 6;
                        // ShowDialog returns false when the user cancels, which leaves both the
                        // image and the path unchanged.
                        if (openFileDialog.ShowDialog().Value)
                        {
                            // Set through the property so the preview updates, then the path is
                            // kept for SaveLogo.
                            this.LogoImage = logo.Load(openFileDialog.FileName, false, false);
                            logoSourcePath = openFileDialog.FileName;
                        }
                    });
                }

                return uploadLogoCommand;
            }
        }

        /// <summary>
        /// When no file was chosen, logoSourcePath is still null when it is passed to logo.Save.
        /// ReplaceLogo falls back to the stored setting when it was never read.
        /// </summary>
        private void SaveLogo()
        {
            logo.Save(logoSourcePath);
            // The height also goes through its property, so an untouched height writes back the
            // stored one.
            settings.LogoHeight = this.LogoHeight;
            // Stored as the enum's integer value, matching the cast in the constructor.
            settings.LogoHorizontalAlignment = (int)this.LogoHorizontalAllignment;
            settings.ReplaceDefaultLogo = this.ReplaceLogo;
        }

        public void Save()
        {
            SaveLogo();
        }
    }
}
