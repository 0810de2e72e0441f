using System.Drawing;
using System.Drawing.Drawing2D;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Draws an image into an area in one of the image draw modes, painting only the visible part.
	/// </summary>
	internal static class ImageDrawing
	{
		/// <summary>
		/// Draws the image at its own size, centered in bounds, clipped to visible.
		/// </summary>
		internal static void DrawCentered(Graphics g, Image image, Rectangle bounds, Rectangle visible)
		{
			Rectangle target = new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
			GraphicsState state = g.Save();
			g.SetClip(visible, CombineMode.Intersect);
			g.DrawImage(image, target);
			g.Restore(state);
		}

		/// <summary>
		/// Draws the image stretched over bounds, clipped to visible.
		/// </summary>
		internal static void DrawStretched(Graphics g, Image image, Rectangle bounds, Rectangle visible)
		{
			GraphicsState state = g.Save();
			g.SetClip(visible, CombineMode.Intersect);
			g.DrawImage(image, bounds);
			g.Restore(state);
		}

		/// <summary>
		/// Repeats the image at its own size across bounds from its top-left corner, drawing only the tiles that meet visible.
		/// </summary>
		internal static void DrawTiled(Graphics g, Image image, Rectangle bounds, Rectangle visible)
		{
			int width = image.Width;
			int height = image.Height;
			Rectangle area = Rectangle.Intersect(bounds, visible);
			GraphicsState state = g.Save();
			g.SetClip(area, CombineMode.Intersect);
			int left = bounds.X + (area.X - bounds.X) / width * width;
			int top = bounds.Y + (area.Y - bounds.Y) / height * height;
			for (int y = top; y < area.Bottom; y += height)
			{
				for (int x = left; x < area.Right; x += width)
				{
					g.DrawImage(image, new Rectangle(x, y, width, height));
				}
			}
			g.Restore(state);
		}
	}
}
