/*
 * Keeps the logo settings while the user edits them, and writes them back to
 * IConfigurationSettings only when Save is called. The alignment is copied in the constructor,
 * while the height and replace flag are read from settings the first time they are read. The three
 * AlignLeft, AlignCenter and AlignRight flags feed the single LogoHorizontalAllignment value,
 * which Save casts back to an int. UploadLogoCommand opens a file dialog, shows the chosen file as
 * LogoImage and keeps its path. SaveLogo hands that path to the image service before storing the
 * other values.
 */
using DrabeNia.Services;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// View model for logo settings
    /// </summary>
    public class LogoViewModel : Core.BaseViewModel, ISettingsSave
    {
        private IConfigurationSettings settings;
        private IImageService _imageService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Path of the last file picked through UploadLogoCommand; it stays null until a file is
        /// picked.
        /// </summary>
        private string logoSourcePath;
        private int? logoHeight;
        private HorizontalAlignment logoHorizontalAllignment;
        private bool alignLeft;
        private bool alignCenter;
        private bool alignRight;
        private BitmapSource logoImage;
        private bool? replaceLogo;
        private ICommand uploadLogoCommand;

        /// <summary>
        /// View model for logo settings
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="imageService"></param>
        /// <param name="dialogService"></param>
        public LogoViewModel(IConfigurationSettings settings,
                           IImageService imageService, IDialogService dialogService)
        {
            this.settings = settings;
            _imageService = imageService;
            _dialogService = dialogService;
            // The stored int is cast straight to the WPF enum, where Left is 0, Center 1, Right 2
            // and Stretch 3. A stored 3 matches none of the branches below, so all three flags
            // stay false.
            logoHorizontalAllignment = (HorizontalAlignment)settings.LogoHorizontalAlignment;

            // Assigning through the properties rather than the fields raises change notifications
            // for the bound flag. It also sets LogoHorizontalAllignment again to the value it
            // already holds.
            if (logoHorizontalAllignment == HorizontalAlignment.Left)
            {
                AlignLeft = true;
            }
            else if (logoHorizontalAllignment == HorizontalAlignment.Center)
            {
                AlignCenter = true;
            }
            else if (logoHorizontalAllignment == HorizontalAlignment.Right)
            {
                AlignRight = true;
            }
        }

        #region Properties

        /// <summary>
        /// Height of the logo.
        /// </summary>
        public int LogoHeight
        {
            get
            {
                // The nullable field defers the settings read to the first get. After that, a
                // value set by the user is kept until Save copies it back.
                if (logoHeight == null)
                {
                    logoHeight = settings.LogoHeight;
                }
                return logoHeight.Value;
            }
            set
            {
                logoHeight = value;
                OnPropertyChanged(nameof(LogoHeight));
            }
        }

        /// <summary>
        /// Alignment of the logo.
        /// </summary>
        public HorizontalAlignment LogoHorizontalAllignment
        {
            get { return logoHorizontalAllignment; }
            set
            {
                logoHorizontalAllignment = value;
                OnPropertyChanged(nameof(LogoHorizontalAllignment));
            }
        }

        /// <summary>
        ///  Logo alignment.
        /// </summary>
        public bool AlignLeft
        {
            get { return alignLeft; }
            set
            {
                alignLeft = value;
                OnPropertyChanged(nameof(AlignLeft));

                // Only a true value changes the alignment; setting a flag to false leaves
                // LogoHorizontalAllignment as it was.
                if (value)
                {
                    LogoHorizontalAllignment = HorizontalAlignment.Left;
                }
            }
        }

        /// <summary>
        ///  Logo alignment.
        /// </summary>
        public bool AlignCenter
        {
            get { return alignCenter; }
            set
            {
                alignCenter = value;
                OnPropertyChanged(nameof(AlignCenter));

                if (value)
                {
                    LogoHorizontalAllignment = HorizontalAlignment.Center;
                }
            }
        }

        /// <summary>
        ///  Logo alignment.
        /// </summary>
        public bool AlignRight
        {
            get { return alignRight; }
            set
            {
                alignRight = value;
                OnPropertyChanged(nameof(AlignRight));

                if (value)
                {
                    LogoHorizontalAllignment = HorizontalAlignment.Right;
                }
            }
        }

        /// <summary>
        /// Logo to print on the documents.
        /// </summary>
        public BitmapSource LogoImage
        {
            get
            {
                // The current logo is loaded from the image service on first read. An uploaded
                // image later replaces it in memory only.
                if (logoImage == null)
                {
                    logoImage = _imageService.LoadLogo();
                }
                return logoImage;
            }
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
            }
        }

        /// <summary>
        /// Replace the DrabeNia logo.
        /// </summary>
        public bool ReplaceLogo
        {
            get
            {
                // The stored setting is read on first get, as with LogoHeight. Later sets keep the
                // user's choice until SaveLogo.
                if (replaceLogo == null)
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

        #endregion Properties

        #region Commands

        /// <summary>
        /// Command to upload a logo.
        /// </summary>
        public ICommand UploadLogoCommand
        {
            get
            {
                // The command is built once and cached, so every read of the property returns the
                // same instance.
                if (uploadLogoCommand == null)
                {
                    uploadLogoCommand = new RelayCommand(
                      param =>
                      {
                          var fileDialogResult = _dialogService.OpenFileDialog();
                          // The image and path are only replaced when the dialog reports true. Any
                          // other result leaves both as they were.
                          if (fileDialogResult.Value)
                          {
                              // The image is loaded from the dialog's FileName for preview. The
                              // same path is stored so that SaveLogo can pass it on.
                              LogoImage = _imageService.LoadBitmapImage(_dialogService.FileName, null, false);
                              logoSourcePath = _dialogService.FileName;
                          }
                      }
                    );
                }
                return uploadLogoCommand;
            }
        }

        #endregion Commands

        #region Methods

        /// <summary>
        ///  Save the logo.
        /// </summary>
        private void SaveLogo()
        {
            _imageService.SaveLogo(logoSourcePath);

            // These values are read through the properties, not the fields. If the user never
            // touched them, the getters fall back to the stored settings and the same values are
            // written back.
            settings.LogoHeight = LogoHeight;
            // This is the inverse of the cast in the constructor: for example, Right is stored as
            // 2.
            settings.LogoHorizontalAlignment = (int)LogoHorizontalAllignment;
            settings.ReplaceDefaultLogo = ReplaceLogo;
        }

        /// <summary>
        /// Save pending changes.
        /// </summary>
        public void Save()
        {
            // ISettingsSave entry point; all logo state is written by SaveLogo.
            SaveLogo();
        }

        #endregion Methods
    }
}
