/*
 * Round-trips a 3×2 bitmap through the image helper's Base64 and byte-array conversions and checks
 * that size and pixel colours survive each path.
 */
using System.Drawing;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class ImageHelperTests
    {
        /// <summary>
        /// ARGB values are compared because Color equality also compares names, so a named colour
        /// would differ from the same colour read from a pixel.
        /// </summary>
        private static void AssertSameBitmap(Image image)
        {
            var bitmap = new Bitmap(image);
            Assert.Equal(new Size(3, 2), bitmap.Size);
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void BitmapSurvivesEachRoundTrip()
        {
            var bitmap = new Bitmap(3, 2);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // The white fill gives a known background, so the single red pixel is the only
                // difference.
                graphics.Clear(Color.White);
            }
            bitmap.SetPixel(1, 1, Color.Red);

            // The same Base64 text is decoded by both decoding methods.
            string base64 = ImageHelper.ImageToBase64(bitmap);
            AssertSameBitmap(ImageHelper.Base64ToImage(base64));
            AssertSameBitmap(ImageHelper.GetImageFromBase64(base64));
            AssertSameBitmap(ImageHelper.ImageToBytes(bitmap).BytesToImage());
        }
    }
}
