/*
 * Converts images to and from PNG bytes and Base64 text using System.Drawing and MemoryStream.
 * Encoding always writes PNG, whatever format the image came from. Decoding accepts any format
 * that Image.FromStream or Bitmap can read.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace GARNETO.Common
{
    public static class ImageHelper
    {

        /// <summary>
        /// 把图片转换为base64编码的string
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string ImageToBase64(Image image)
        {
            MemoryStream ms = new MemoryStream();
            // ToArray copies the whole PNG buffer regardless of the stream position, so no rewind
            // is needed here.
            image.Save(ms, ImageFormat.Png);
            byte[] arr = ms.ToArray();
            ms.Close();
            return Convert.ToBase64String(arr);
        }

        /// <summary>
        /// 把图片转换为字节数组
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] ImageToBytes(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {

                image.Save(ms, ImageFormat.Png);
                // The buffer is sized to the full PNG length before rewinding, so one Read fills
                // it.
                byte[] buffer = new byte[ms.Length];
                //Image.Save()会改变MemoryStream的位置，需要重新Seek到开始位置
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }
        /// <summary>
        /// base64编码转图片图片
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static Image Base64ToImage(string base64String)
        {
            // Convert Base64 String to byte[]
            byte[] imageBytes = Convert.FromBase64String(base64String);
            // The stream is filled from imageBytes at construction and is not disposed, because an
            // Image read by Image.FromStream needs its stream to stay open for its lifetime.
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);

            // Convert byte[] to Image
            ms.Write(imageBytes, 0, imageBytes.Length);
            // Passing true turns on the color management data embedded in the image.
            Image image = Image.FromStream(ms, true);
            return image;

        }
        /// <summary>
        /// 字节流数组转换成图片
        /// </summary>
        /// <param name="buffer">字节流数组</param>
        /// <returns>图片</returns>
        public static Image BytesToImage(this byte[] buffer)
        {
            // Callable as buffer.BytesToImage(). The stream is left open for the same reason as in
            // Base64ToImage.
            MemoryStream ms = new MemoryStream(buffer);
            Image image = Image.FromStream(ms);
            return image;
        }


        /// <summary>
        /// base64转为Bitmap
        /// </summary>
        /// <param name="base64string"></param>
        /// <returns></returns>
        public static Bitmap GetImageFromBase64(string base64string)
        {

            byte[] bytes = Convert.FromBase64String(base64string);
            MemoryStream ms = new MemoryStream(bytes);
            // Works like Base64ToImage but returns a Bitmap; the stream must stay alive while the
            // bitmap is in use.
            Bitmap bitmap = new Bitmap(ms);
            return bitmap;
        }
    }
}
