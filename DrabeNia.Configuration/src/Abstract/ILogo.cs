/*
 * Declares logo handling: loading a WPF BitmapSource from a path or a default source, fetching the
 * built-in logo, and saving a copy taken from a source path.
 */
using System.Windows.Media.Imaging;

namespace DrabeNia.Configuration.Abstract
{
    public interface ILogo
    {
        /// <summary>
        /// rotate and width are optional flags that default to false.
        /// </summary>
        BitmapSource Load(string loadPath, bool rotate = false, bool width = false);
        BitmapSource Load();
        BitmapSource GetDrabeNiaLogo();
        void Save(string sourcePath);
    }
}
