/*
 * Loads, saves and deletes product images and the logo as WPF BitmapSource objects. Product images
 * are saved and loaded by a string id but deleted by an int id.
 */
using System.Windows.Media.Imaging;

namespace DrabeNia.Services
{
    public interface IImageService
    {
        BitmapSource ProductImagePlaceholder { get; }
        void SaveProductImage(string imageSource, string productId);
        BitmapSource LoadBitmapImage(string loadPath, int? height, bool rotate = false);
        BitmapSource LoadLogo();
        BitmapSource GetDrabeNiaLogo();
        BitmapSource LoadProductImage(string productId);
        void SaveLogo(string sourcePath);
        void DeleteProductImage(int productId);
    }
}
