/*
 * Reads an image file's pixel size and classifies its encoding as a yrKxynmbi9gAnvw3gP.ImageKind.
 * GetImageInfo loads the file through System.Drawing and passes its RawFormat to GetImageKind,
 * which maps each recognised format to a kind.
 */
using System;
using System.Drawing.Imaging;
using NPOI.XSSF.UserModel;
using System.Drawing;

namespace ImageUtilities
{
    class ImageInfo
    {
        static yrKxynmbi9gAnvw3gP.ImageKind GetImageKind(
            ImageFormat format)
        {
            yrKxynmbi9gAnvw3gP.ImageKind s
                = yrKxynmbi9gAnvw3gP.ImageKind.JPEG;
            // Any format not listed here is reported as JPEG, as is Exif, which is JPEG data.
            if (System.Drawing.Imaging.ImageFormat.Bmp.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.BMP;
            else if (System.Drawing.Imaging.ImageFormat.Emf.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.EMF;
            else if (System.Drawing.Imaging.ImageFormat.Exif.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.JPEG;
            else if (System.Drawing.Imaging.ImageFormat.Gif.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.GIF;
            else if (System.Drawing.Imaging.ImageFormat.Icon.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.DIB;
            else if (System.Drawing.Imaging.ImageFormat.Png.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.PNG;
            else if (System.Drawing.Imaging.ImageFormat.Tiff.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.TIFF;
            else if (System.Drawing.Imaging.ImageFormat.Wmf.Equals(format))
                s = yrKxynmbi9gAnvw3gP.ImageKind.WMF;

            return s;
        }

        public static yrKxynmbi9gAnvw3gP.ImageKind GetImageInfo(
            string path, ref int width, ref int height)
        {
            yrKxynmbi9gAnvw3gP.ImageKind u
                = yrKxynmbi9gAnvw3gP.ImageKind.JPEG;
            // Image.FromFile throws for a missing file or for data it cannot decode, and this
            // happens before width and height are assigned.
            Image v = System.Drawing.Image.FromFile(path);
            width = 50;
            height = 50;
            if (v != null)
            {
                // Width and height come back through the ref parameters, and the return value
                // carries only the kind.
                height = v.Height;
                width = v.Width;
                u = GetImageKind(v.RawFormat);
                // Disposing releases the file, which Image.FromFile keeps open for the lifetime of
                // the image.
                v.Dispose();
            }
            return u;
        }
    }
}
