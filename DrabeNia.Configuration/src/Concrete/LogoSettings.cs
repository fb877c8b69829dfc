/*
 * Resolves and loads the company logo as a WPF bitmap, falling back to a configured default path
 * when no logo file is stored for the current company. CurrentPrintTemplateLogo chooses the path
 * and the Load overloads decode it. GetDrabeNiaLogo returns either the image bundled in the
 * calling assembly or the company logo, scaled and possibly rotated, depending on the
 * ReplaceDefaultLogo setting. Save copies a chosen file over the company logo location, so later
 * loads pick it up.
 */
using DrabeNia.Configuration.Abstract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace DrabeNia.Configuration.Concrete
{
    public class LogoSettings : ILogo
    {

      

        IPaths paths;
        IConfigurationSettings settings;
        public LogoSettings(IPaths paths, IConfigurationSettings settings)
        {
            this.paths = paths;
            this.settings = settings;
        }


        public string CurrentPrintTemplateLogo
        {

            get
            {
                // FullLogoPath is already a rooted path, and Path.Combine returns a rooted second
                // argument unchanged, so this checks the full logo path itself.
                if (paths.FileExistInCompanyPath(paths.FullLogoPath))
                    return paths.FullLogoPath;
                else
                    return Properties.Settings.Default.DefaultLogoPath;
            }
        }


     

        public BitmapSource Load()
        {
            return Load(CurrentPrintTemplateLogo,false,false);
        }

        public BitmapSource GetDrabeNiaLogo()
        {
            // The pack URI uses the calling assembly's name, so the drabeNia.png resource must
            // exist in whichever assembly calls this method.
            string lSaveLogoPath = string.Format("pack://application:,,,/{0};component/Images/drabeNia.png", Assembly.GetCallingAssembly().GetName().Name);
            
            if (settings.ReplaceDefaultLogo)
            {
                var bitMap = Load(CurrentPrintTemplateLogo, true, false);
                // The logo is decoded at the configured height first. If the result is wider than
                // 80 pixels, it is decoded again and rotated 270 degrees. For example, a 300x100
                // logo loaded at height 100 stays 300 wide, so it is reloaded rotated.
                if(bitMap.PixelWidth > 80)
                bitMap = Load(CurrentPrintTemplateLogo, true,true);
                return bitMap;
            }
            else
                return Load(lSaveLogoPath);
        }

        public BitmapSource Load(string loadPath, bool width=false, bool rotate= false)
        {
            BitmapImage bvm = new BitmapImage();
            try
            {
                bvm.BeginInit();
                bvm.UriSource = new Uri(loadPath);
                // OnLoad reads the whole file during EndInit, so the file is not held open and can
                // later be overwritten by Save. IgnoreImageCache makes a replaced logo at the same
                // URI show its new content.
                bvm.CacheOption = BitmapCacheOption.OnLoad;
                bvm.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                if (width)
                {
                    // Only the height is set, so WPF scales the width to keep the image's aspect
                    // ratio.
                    bvm.DecodePixelHeight = (int)settings.LogoHeight;
                }
                if (rotate)
                {
                    bvm.Rotation = Rotation.Rotate270;
                }
                bvm.EndInit();
            }
            catch
            {
                // Any failure, such as a bad URI, a missing file or a decode error, yields a 2x2
                // transparent image instead of an exception. It is one bit per pixel with a
                // one-colour palette and a stride of 1, so the four zero bytes all map to
                // Transparent.
                List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
                colors.Add(System.Windows.Media.Colors.Transparent);
                return BitmapSource.Create(2, 2, 96, 96, System.Windows.Media.PixelFormats.Indexed1,
    new System.Windows.Media.Imaging.BitmapPalette(colors), new byte[4], 1);

            }
            return bvm;
        }

        public void Save(string sourcePath)
        {
            if (!string.IsNullOrEmpty(sourcePath))
            {
                // Overwrites an existing logo. A null or empty source path does nothing.
                File.Copy(sourcePath, paths.FullLogoPath, true);
            }
        }

    }
}
