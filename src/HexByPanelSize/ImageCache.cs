using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CalviNix.HexByPanelSize
{
	/// <summary>
	/// Copies the pixels once so reads need no locked bitmap; the array is never written after
	/// construction.
	/// </summary>
	public class ImageCache
	{
		// Внутренний массив с пиксельными данными
		private readonly byte[] pixelValues;

		// Количество байт в одной строке пикселей
		private readonly int stride;

		public int Width { get; }
		public int Height { get; }

        public ImageCache(Bitmap bmp)
        {
			Width = bmp.Width;
			Height = bmp.Height;

			var rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

			// Заблокировать битмап для быстрого доступа к пиксельным данным
			BitmapData bmpData = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			stride = bmpData.Stride;

			// Копируем пиксельные данные в массив
			int bytes = Math.Abs(bmpData.Stride) * bmp.Height;
			pixelValues = new byte[bytes];
			Marshal.Copy(bmpData.Scan0, pixelValues, 0, bytes);

			// Разблокировать битмап
			bmp.UnlockBits(bmpData);
		}

		// Важная функция для доступа к пикселям без использования bmp
		public Color GetPixel(int x, int y)
		{
			// Indices are not checked here, so x must stay below Width and y below Height.
			int index = y * stride + x * 4; // 4 = количество байт на пиксель (BGRA)
			byte b = pixelValues[index + 0];
			byte g = pixelValues[index + 1];
			byte r = pixelValues[index + 2];
			byte a = pixelValues[index + 3];
			return Color.FromArgb(a, r, g, b);
		}

        /// <summary>
        /// Alpha does not affect the result.
        /// </summary>
        public float GetBrightnessAt(int x, int y)
        {
            return GetPixel(x, y).GetBrightness();
        }
    }
}
