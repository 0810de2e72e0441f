using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents an image drawn semi-transparent in the centre of the Schedule's background.
	/// </summary>
	public class ScheduleWatermarkImage
	{
		private Schedule schedule;
		private Image image;

		/// <summary>
		/// Creates a watermark image for a Schedule.
		/// </summary>
		public ScheduleWatermarkImage(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the image; null draws nothing.
		/// </summary>
		[DefaultValue(null), Description("The image drawn as a watermark in the background.")]
		public Image Image
		{
			get { return this.image; }
			set
			{
				if (this.image != value)
				{
					this.image = value;
					this.schedule.InvalidateControl();
				}
			}
		}

		/// <summary>
		/// Draws the image centred in the given bounds at a quarter of full opacity.
		/// </summary>
		public void Draw(Graphics g, Rectangle bounds)
		{
			if (this.image == null)
			{
				return;
			}
			Rectangle target = new Rectangle(bounds.X + (bounds.Width - this.image.Width) / 2, bounds.Y + (bounds.Height - this.image.Height) / 2, this.image.Width, this.image.Height);
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = 0.25f;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(matrix);
				g.DrawImage(this.image, target, 0, 0, this.image.Width, this.image.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		/// <summary>
		/// Tells whether the watermark holds a value worth serializing.
		/// </summary>
		public bool ShouldSerialize()
		{
			return this.image != null;
		}

		/// <summary>
		/// Removes the image.
		/// </summary>
		public void Reset()
		{
			this.Image = null;
		}
	}
}
