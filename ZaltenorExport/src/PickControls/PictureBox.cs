using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zaltenor.Export.PickControls
{
	internal class PictureBox : System.Windows.Forms.PictureBox
	{
		/// <summary>
		/// Draws the image at its natural size from the top-left, with white made transparent;
		/// without an image nothing is drawn.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			if (this.Image == null)
				return;
			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.SetColorKey(Color.White, Color.White);

			Rectangle destRect = new Rectangle(0, 0, this.Image.Width, this.Image.Height);
			pe.Graphics.DrawImage(
				this.Image, destRect,  // destination rectangle 
				0, 0, this.Image.Width, this.Image.Height, // source rectangle
				GraphicsUnit.Pixel,
				imageAttr);
			imageAttr.Dispose();
		}
	}
}
