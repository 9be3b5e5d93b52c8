/*
 * Loads an image file into a WPF BitmapImage and then deletes the file. The bytes are copied into
 * memory first, so the file handle is closed before the delete. OnLoad decoding lets the stream be
 * disposed while the returned image stays usable. Returns null for a blank or missing path, or
 * when decoding fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using drawing = System.Drawing;

namespace MegaHelper
{
    public class QRCodeHelper
    {
        public static BitmapImage QRCodeFromFile(string qrcode_file)
        {
            BitmapImage _ret = null;

            if (!string.IsNullOrEmpty(qrcode_file) && System.IO.File.Exists(qrcode_file))
            {
                try
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        using (System.IO.FileStream fs = new System.IO.FileStream(qrcode_file, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            fs.CopyTo(ms);
                        ms.Seek(0, System.IO.SeekOrigin.Begin);

                        var __bitImage = new BitmapImage();
                        __bitImage.BeginInit();
                        __bitImage.CacheOption = BitmapCacheOption.OnLoad;
                        __bitImage.StreamSource = ms;
                        __bitImage.EndInit();

                        _ret = __bitImage.Clone();
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
                finally
                {
                    // Runs whether decoding succeeded or not, so an existing file is removed even
                    // when null is returned.
                    System.IO.File.Delete(qrcode_file);
                }

            }

            return _ret;
        }
    }
}
