/*
 * Draws a verification image: the Text is laid out as a path in the largest bold font that fits
 * the width, warped by a random perspective, filled over a confetti-hatched background and then
 * sprinkled with random small ellipses. GenerateImage reads the size, text and font family from
 * the public properties on each call, so they can be changed between calls.
 */
namespace JallaVia
{
	using System;
	using System.Linq;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	public class Captcha
	{
		public int Height { get; set; }

		public int Width { get; set; }

		public string FamilyName { get; set; }

		public string Text { get; set; }
		
		public Captcha(int width, int height, string text)
		{
			Width = width;
			Height = height;
			Text = text;
			FamilyName = "Arial";
		}
		
		public Image GenerateImage()
		{
			Bitmap bmp = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics gph = Graphics.FromImage(bmp);
			Rectangle rect = new Rectangle(0, 0, Width, Height);

			HatchBrush br = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallConfetti,
			                               Color.LightGray, Color.White);
			gph.FillRectangle(br, rect);
			
			// Adjust the font size until the text fits within the image.
			SizeF textSize;
			// The first size tried equals the height, because the loop decrements before each try;
			// for a 50-pixel-high image the sizes 50, 49 and so on are measured until the text
			// width fits.
			int fontSize = rect.Height + 1;
			Font font = null;
			do {
				fontSize--;
				font?.Dispose();
				font = new Font(FamilyName, fontSize, FontStyle.Bold);
				textSize = gph.MeasureString(Text, font);
			} while (textSize.Width > rect.Width);

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// Create a path using the text and warp it randomly.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddString(Text, font.FontFamily, (int)font.Style, font.Size, rect, format);
			Random r = new Random();

			int range = 4;

			// Integer division pulls each corner inward by up to a quarter of its dimension; for a
			// width of 200, r.Next(200) / 4 gives an offset of 0 to 49 pixels.
			System.Drawing.PointF[] corners = new System.Drawing.PointF[] {
				new PointF(r.Next(rect.Width) / range, r.Next(rect.Height) / range),
				new PointF(rect.Width - r.Next(rect.Width) / range, r.Next(rect.Height) / range),
				new PointF(r.Next(rect.Width) / range, rect.Height - r.Next(rect.Height) / range),
				new PointF(rect.Width - r.Next(rect.Width) / range, rect.Height - r.Next(rect.Height) / range)
			};

			using (System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix())
			{
				m.Translate(0f, 0f);
				path.Warp(corners, rect, m, System.Drawing.Drawing2D.WarpMode.Perspective, 0f);
			}

			// Draw the text.
			br.Dispose();
			br = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.LargeConfetti,
			                    Color.LightGray, Color.DarkGray);
			gph.FillPath(br, path);

			// Add some random noise.
			int m1 = Math.Max(rect.Width, rect.Height);
			// The noise count scales with the area: a 200 by 50 image gets about 333 ellipses,
			// each with width and height from r.Next(4), that is 0 to 3 pixels.
			for (int i = 0; i < rect.Width * rect.Height / 30f; i++) {
				int x = r.Next(rect.Width);
				int y = r.Next(rect.Height);
				int w = r.Next(m1 / 50);
				int h = r.Next(m1 / 50);
				gph.FillEllipse(br, x, y, w, h);
			}
			
			// Clean up.
			font.Dispose();
			br.Dispose();
			gph.Dispose();
			
			// The bitmap is not disposed here; the caller owns the returned image.
			return bmp;
		}
	}
}
