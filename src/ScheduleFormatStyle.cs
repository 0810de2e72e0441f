using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a set of colours and font flags used to paint a part of the Schedule; unset values fall back to the defaults.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ScheduleFormatStyle
	{
		private Schedule schedule;
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		private TriState fontBold = TriState.Empty;
		private TriState fontItalic = TriState.Empty;
		private TriState fontUnderline = TriState.Empty;
		private TriState fontStrikeout = TriState.Empty;
		private ArrayList brushes = new ArrayList();
		private Font cachedBaseFont;
		private Font cachedFont;

		/// <summary>
		/// Creates an empty style bound to a Schedule.
		/// </summary>
		public ScheduleFormatStyle(Schedule schedule, PredefinedStyle style)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Creates a copy of another style, bound to the same Schedule.
		/// </summary>
		public ScheduleFormatStyle(ScheduleFormatStyle other)
		{
			this.schedule = other.schedule;
			this.backColor = other.backColor;
			this.foreColor = other.foreColor;
			this.fontBold = other.fontBold;
			this.fontItalic = other.fontItalic;
			this.fontUnderline = other.fontUnderline;
			this.fontStrikeout = other.fontStrikeout;
		}

		/// <summary>
		/// Gets or sets the Schedule this style lays out again when it changes, and takes its alpha defaults from.
		/// </summary>
		[Browsable(false)]
		public Schedule Schedule
		{
			get { return this.schedule; }
			set { this.schedule = value; }
		}

		/// <summary>
		/// Gets or sets the background colour; Empty means not set.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		public Color BackColor
		{
			get { return this.backColor; }
			set
			{
				this.backColor = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets the text colour; Empty means not set.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		public Color ForeColor
		{
			get { return this.foreColor; }
			set
			{
				this.foreColor = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets whether the font is bold; Empty means not set.
		/// </summary>
		[DefaultValue(TriState.Empty)]
		public TriState FontBold
		{
			get { return this.fontBold; }
			set
			{
				this.fontBold = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets whether the font is italic; Empty means not set.
		/// </summary>
		[DefaultValue(TriState.Empty)]
		public TriState FontItalic
		{
			get { return this.fontItalic; }
			set
			{
				this.fontItalic = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets whether the font is underlined; Empty means not set.
		/// </summary>
		[DefaultValue(TriState.Empty)]
		public TriState FontUnderline
		{
			get { return this.fontUnderline; }
			set
			{
				this.fontUnderline = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets whether the font is struck out; Empty means not set.
		/// </summary>
		[DefaultValue(TriState.Empty)]
		public TriState FontStrikeout
		{
			get { return this.fontStrikeout; }
			set
			{
				this.fontStrikeout = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Returns a new style with the values set in another style, and this style's values elsewhere.
		/// </summary>
		public ScheduleFormatStyle Merge(ScheduleFormatStyle other)
		{
			ScheduleFormatStyle result = new ScheduleFormatStyle(this);
			if (result.schedule == null)
			{
				result.schedule = other.schedule;
			}
			if (!other.backColor.IsEmpty)
			{
				result.backColor = other.backColor;
			}
			if (!other.foreColor.IsEmpty)
			{
				result.foreColor = other.foreColor;
			}
			if (other.fontBold != TriState.Empty)
			{
				result.fontBold = other.fontBold;
			}
			if (other.fontItalic != TriState.Empty)
			{
				result.fontItalic = other.fontItalic;
			}
			if (other.fontUnderline != TriState.Empty)
			{
				result.fontUnderline = other.fontUnderline;
			}
			if (other.fontStrikeout != TriState.Empty)
			{
				result.fontStrikeout = other.fontStrikeout;
			}
			return result;
		}

		/// <summary>
		/// Returns a brush of the background colour, or null when no background colour is set.
		/// </summary>
		public Brush GetBackBrush(Rectangle bounds)
		{
			if (this.backColor.IsEmpty)
			{
				return null;
			}
			return this.CreateBrush(this.backColor, this.schedule == null ? AlphaMode.Empty : this.schedule.DefaultBackColorAlphaMode);
		}

		/// <summary>
		/// Returns a brush of the text colour, or of the given colour when no text colour is set.
		/// </summary>
		public Brush GetForegroundBrush(Color defaultColor)
		{
			Color color = this.foreColor.IsEmpty ? defaultColor : this.foreColor;
			return this.CreateBrush(color, this.schedule == null ? AlphaMode.Empty : this.schedule.DefaultForeColorAlphaMode);
		}

		/// <summary>
		/// Returns the given font with this style's font flags applied; the same font when they change nothing.
		/// </summary>
		public Font GetFont(Font baseFont)
		{
			FontStyle style = baseFont.Style;
			style = ApplyFlag(style, FontStyle.Bold, this.fontBold);
			style = ApplyFlag(style, FontStyle.Italic, this.fontItalic);
			style = ApplyFlag(style, FontStyle.Underline, this.fontUnderline);
			style = ApplyFlag(style, FontStyle.Strikeout, this.fontStrikeout);
			if (style == baseFont.Style)
			{
				return baseFont;
			}
			if (this.cachedFont == null || this.cachedBaseFont != baseFont || this.cachedFont.Style != style)
			{
				this.cachedBaseFont = baseFont;
				this.cachedFont = new Font(baseFont, style);
			}
			return this.cachedFont;
		}

		/// <summary>
		/// Disposes the brushes this style has created.
		/// </summary>
		public void DisposeBrushes()
		{
			foreach (Brush brush in this.brushes)
			{
				brush.Dispose();
			}
			this.brushes.Clear();
		}

		/// <summary>
		/// Clears every value of the style.
		/// </summary>
		public void Reset()
		{
			this.backColor = Color.Empty;
			this.foreColor = Color.Empty;
			this.fontBold = TriState.Empty;
			this.fontItalic = TriState.Empty;
			this.fontUnderline = TriState.Empty;
			this.fontStrikeout = TriState.Empty;
			this.Repaint();
		}

		private Brush CreateBrush(Color color, AlphaMode mode)
		{
			if (this.schedule != null)
			{
				color = this.schedule.ApplyAlpha(color, mode);
			}
			Brush brush = new SolidBrush(color);
			this.brushes.Add(brush);
			return brush;
		}

		private static FontStyle ApplyFlag(FontStyle style, FontStyle flag, TriState value)
		{
			if (value == TriState.True)
			{
				return style | flag;
			}
			if (value == TriState.False)
			{
				return style & ~flag;
			}
			return style;
		}

		private void Repaint()
		{
			if (this.schedule != null)
			{
				this.schedule.InvalidateLayout();
			}
		}
	}
}
