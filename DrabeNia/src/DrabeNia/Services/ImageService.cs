/*
 * Loads and stores images: the company logo used on print templates, the application logo or its
 * replacement, a cached product placeholder, and per-company product pictures. Every load goes
 * through LoadBitmapImage, which decodes the file fully and returns null instead of throwing, so
 * callers must handle null. Product files live under ProductImagesFolder/CompanyID and are named
 * from the numeric form of the product ID.
 */
namespace DrabeNia.Services
{
    using DrabeNia.Shared;
    using DrabeNia.Abstract;
    using System;
    using System.IO;
    using System.Windows.Media.Imaging;

    public class ImageService : IImageService
    {
        private IPaths _paths;
        private ISettings _settings;
        /// <summary>
        /// Pack URI pointing at a resource compiled into the application assembly.
        /// </summary>
        private readonly string drabeNiaLogo = string.Format("pack://application:,,,/Images/drabeNia.png");
        private BitmapSource productImagePlaceholder;

        public ImageService(IPaths paths, ISettings settings)
        {
            _paths = paths;
            _settings = settings;
        }

        /// <summary>
        /// Uses the company logo file when it exists and otherwise falls back to the default path
        /// from user settings. The check runs on every read, so a newly saved logo is used right
        /// away.
        /// </summary>
        private string CurrentPrintTemplateLogo
        {
            get
            {
                string logoPath;
                if (_paths.FileExistInCompanyPath(_paths.FullLogoPath))
                {
                    logoPath = _paths.FullLogoPath;
                }
                else
                {
                    logoPath = Properties.Settings.Default.DefaultLogoPath;
                }

                return logoPath;
            }
        }

        public BitmapSource LoadLogo()
        {
            return LoadBitmapImage(CurrentPrintTemplateLogo);
        }

        public BitmapSource GetDrabeNiaLogo()
        {
            if (_settings.Configuration.ReplaceDefaultLogo)
            {
                var picture = LoadBitmapImage(CurrentPrintTemplateLogo, _settings.Configuration.LogoHeight);
                // If the first load fails, its null is returned as is. A logo wider than 80 pixels
                // after decoding at LogoHeight is loaded a second time with a 270-degree rotation.
                if (picture != null && picture.PixelWidth > 80)
                {
                    picture = LoadBitmapImage(CurrentPrintTemplateLogo, _settings.Configuration.LogoHeight, true);
                }

                return picture;
            }
            else
            {
                return LoadBitmapImage(drabeNiaLogo);
            }
        }

        public BitmapSource ProductImagePlaceholder
        {
            get
            {
                if (productImagePlaceholder == null)
                {
                    // Loaded once and then cached; if loading fails, the cache stays null and the
                    // next read tries again.
                    string loadPath = Properties.Settings.Default.ImagePlaceholderPath; ;
                    productImagePlaceholder = LoadBitmapImage(loadPath);
                }

                return productImagePlaceholder;
            }
        }

        public BitmapSource LoadProductImage(string productId)
        {
            var path = Path.Combine(_settings.ApplicationSettings.ProductImagesFolder, _paths.CompanyID, GetFormatImageName(productId));
            // Decoded at a height of 200 pixels; a missing or unreadable file gives the caller
            // null.
            return LoadBitmapImage(path, 200);
        }

        public void SaveProductImage(string imageSourcePath, string productId)
        {
            if (!string.IsNullOrEmpty(imageSourcePath))
            {
                var id = productId.ConvertToNumber();
                var imageFolder = Path.Combine(_settings.ApplicationSettings.ProductImagesFolder, _paths.CompanyID);
                if (!Directory.Exists(imageFolder))
                {
                    Directory.CreateDirectory(imageFolder);
                }

                var imageName = GetFormatImageName(productId);
                // Overwrites any earlier image for the product. The name carries no file
                // extension, whatever the source format.
                File.Copy(imageSourcePath, Path.Combine(imageFolder, imageName), true);
            }
        }

        private string GetFormatImageName(string productId)
        {
            return $"Image_{productId.ConvertToNumber()}";
        }

        public void DeleteProductImage(int productId)
        {
            // Exceptions, such as a missing company folder, are swallowed, so the delete succeeds
            // silently either way.
            try
            {
                File.Delete(Path.Combine(_settings.ApplicationSettings.ProductImagesFolder, _paths.CompanyID, GetFormatImageName(productId.ToString())));
            }
            catch
            {
            }
        }

        /// <summary>
        /// All options are set between BeginInit and EndInit, as BitmapImage requires. OnLoad reads
        /// the whole file at EndInit, so the file is not kept locked, and IgnoreImageCache forces a
        /// fresh read, so a replaced file at the same path shows its new content. A relative path,
        /// a missing file or undecodable data returns null.
        /// </summary>
        public BitmapSource LoadBitmapImage(string loadPath, int? height = null, bool rotate = false)
        {
            var bitmapSource = new BitmapImage();
            try
            {
                bitmapSource.BeginInit();
                bitmapSource.UriSource = new Uri(loadPath, UriKind.Absolute);
                bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
                bitmapSource.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                if (height.HasValue)
                {
                    bitmapSource.DecodePixelHeight = height.Value;
                }

                if (rotate)
                {
                    bitmapSource.Rotation = Rotation.Rotate270;
                }

                bitmapSource.EndInit();
            }
            catch (Exception )
            {
                return null;
            }

            return bitmapSource;
        }

        public void SaveLogo(string sourcePath)
        {
            if (!string.IsNullOrEmpty(sourcePath))
            {
                // Overwrites the company logo file in place; because loads use IgnoreImageCache,
                // the new picture shows without a restart.
                File.Copy(sourcePath, _paths.FullLogoPath, true);
            }
        }
    }
}
