using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GartaNo.Util
{
    /// <summary>
    /// Resource image 파일을 불러올 수 없는 상태파일에서 사용하기 위해 사용
    /// </summary>
    public static class FileICon
    {
        /// <summary>
        /// Not synchronized; concurrent Get and Set calls from several threads can corrupt the
        /// dictionary.
        /// </summary>
        private static Dictionary<string, object> _dicImage = new Dictionary<string, object>();

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Resource Image 등록 시, 미리 저장해 뒀던 Imageresource 불러오기
        /// </summary>
        /// <param name="key">저장했던 파일 key (확장자)</param>
        /// <returns>확장자 bitmap으로 변환한 ImageSource를 바로 출력</returns>
        public static object GetImageSource(string key)
        {
            // A null key throws ArgumentNullException here, as in SetImageSource.
            if (_dicImage.ContainsKey(key)){
                return _dicImage[key];
            }

            return null;
        }

        /// <summary>
        /// Resource Icon 파일을 임시로 저장해 둘 경우 사용
        /// </summary>
        /// <param name="key">저장할 확장자 key</param>
        /// <param name="src">변환전 파일형식</param>
        public static void SetImageSource(string key, object src)
        {
            // First registration wins; a later call with the same key is silently ignored rather
            // than replacing the image.
            // The UI thread shows these images whichever thread made them, so they are frozen
            // (an unfrozen image can only be used by its own thread).
            if (src is Freezable image && image.CanFreeze) image.Freeze();
            if (!_dicImage.ContainsKey(key))
            {
                _dicImage.Add(key, src);
            }
        }

        /// <summary>
        /// Resource 폴더 속 파일파일으로 Image 사용
        /// </summary>
        /// <param name="assemblyName">assembly 이름</param>
        /// <param name="resourcePath">resource images Path</param>
        /// <returns></returns>
        public static Uri GetResourceURI(string assemblyName, string resourcePath)
        {
            Uri uri;

            try
            {
                // Without an assembly name the pack URI points at the application's own resources;
                // otherwise it uses the "name;component/path" form for a referenced assembly.
                if (string.IsNullOrEmpty(assemblyName))
                    uri = new Uri($"pack://application:,,,/{resourcePath}");
                else
                    uri = new Uri($"pack://application:,,,/{assemblyName};component/{resourcePath}");
            }
            catch (Exception ex)
            {
                // Malformed input yields null instead of an exception, so callers must check the
                // result.
                CyraVan.Warrning(ex.Message);
                uri = null;
            }

            return uri;
        }

        public static BitmapSource BitmapToBitmapSource(Bitmap source)
        {
            // GetHbitmap creates a GDI handle that the managed Bitmap does not own, so it is
            // released in finally even if the conversion throws.
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public static ImageSource getIcon(string filename)
        {          
            // The Icon is disposed on return; the BitmapSource is created from its handle before
            // that happens.
            using (Icon sysicon = Icon.ExtractAssociatedIcon(filename))
            {
                return Imaging.CreateBitmapSourceFromHIcon(sysicon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }
    }
}
