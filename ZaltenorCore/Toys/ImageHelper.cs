using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zaltenor.Toys
{
	public static class ImageHelper
	{
		/// <summary>
		/// The image scaled to fit width x height, aspect kept and centred on a transparent canvas of
		/// that size; the image itself when it already has that size; null for null.
		/// </summary>
		public static Image AdaptToSize(Image image, int width, int height)
		{
			if (image == null)
				return null;
			if (image.Width == width && image.Height == height)
				return image;

			float scale = Math.Min((float)width / image.Width, (float)height / image.Height);
			int w = Math.Max(1, (int)Math.Round(image.Width * scale));
			int h = Math.Max(1, (int)Math.Round(image.Height * scale));

			var result = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(result))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
			}
			return result;
		}
	}
}
