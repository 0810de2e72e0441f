/*
 * Handles hover tracking, date navigation and layout, per-date styling, data-bound appointment
 * creation and deletion, edit entry points and mouse input for the Schedule control. The mouse
 * handlers hit-test appointment displays first and record the hovered appointment and date through
 * SetHover and SetHoverDate. Only when no appointment is hit do they go on to column splitter
 * resizing, header hot tracking and date or time selection anchored at selectionAnchor.
 * CalculateDateRange fills the dates list from firstDate using GetStartDate and GetEndDate.
 * DrawSchedule then lays those dates into cells, builds header cells and lays out appointments.
 * Per-date styles live in m_dateColumns, are found by binary search and are reused as layout
 * cells, so their styles carry into drawing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Design;
using Janus.Windows.Common.Layouts;
using Janus.Windows.Schedule.Design;

namespace Janus.Windows.Schedule
{
	public partial class Schedule : ScrollableBase, IJanusXmlLayoutsSupport
	{
		internal void SetHover(ScheduleAppointment appointment)
		{
			// Reference comparison, so setting the same appointment again does nothing and the
			// current display gets no extra leave notification.
			if (!object.ReferenceEquals(this.m_hoverAppointment, appointment))
			{
				// The leave notice must go out before the field changes, because HoverDisplay
				// resolves its item from m_hoverAppointment and would afterwards find the new
				// appointment's display instead.
				if (this.HoverDisplay != null)
				{
					this.HoverDisplay.OnMouseLeave(EventArgs.Empty);
				}
				this.m_hoverAppointment = appointment;
			}
		}

		/// <summary>
		/// One appointment can have several display items, one per day it spans. The getter prefers
		/// the item on m_hoverDate and otherwise returns the last matching item seen. All-day items
		/// are searched only in day view. It returns null when nothing is hovered or no item
		/// matches.
		/// </summary>
		internal AppointmentItem HoverDisplay
		{
			get
			{
				if (this.m_hoverAppointment == null)
				{
					return null;
				}
				AppointmentItem found = null;
				foreach (AppointmentItem display in this.appointmentItems)
				{
					if (display.Appointment.Equals(this.m_hoverAppointment))
					{
						found = display;
						// An exact date match wins at once; otherwise found keeps the latest match
						// as a fallback.
						if (display.Date.Date == this.m_hoverDate)
						{
							return display;
						}
					}
				}
				if (this.effectiveView == ScheduleView.DayView)
				{
					foreach (AppointmentItem display in this.allDayItems)
					{
						if (display.Appointment.Equals(this.m_hoverAppointment))
						{
							found = display;
							if (display.Date.Date == this.m_hoverDate)
							{
								return display;
							}
						}
					}
				}
				return found;
			}
		}

		/// <summary>
		/// Indicates whether multiselect is allowed
		/// </summary>		
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether multiselect is allowed")]
		public bool MultiSelect
		{
			get { return this.m_multiSelect; }
			set	{ this.m_multiSelect = value; }
		}

		[Browsable(false)]
		[DefaultValue("")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Localizable(true)]
		public new Font Font
		{
			get
			{
				return base.Font;
			}
			set 
			{
				base.Font = value;
			}
		}
	
		private int GetAllDayAreaHeight()
		{
			// Base height is two rows plus two pixels, with one more row when grouped owner
			// headers are shown. With rowHeight 20 that is 42, or 62 with headers.
			int height = this.rowHeight * 2 + 2;
			if (this.GroupAppointments && this.m_showColumnHeaders)
			{
				height = height + this.rowHeight; 
			}
			int visibleAppointments = 0;
			// The area grows to the lowest item bottom that extends it. Only items that push the
			// height down are counted against m_maximumAppointments, and a value of zero or less
			// means no limit. With a base of 42, item bottoms of 70 and 90 and a limit of 1, the
			// result is 70.
			foreach (AppointmentItem item in this.allDayItems)
			{
				if (item.Bounds.Bottom > height)
				{
					if (this.m_maximumAppointments > 0)
					{
						if (visibleAppointments >= this.m_maximumAppointments)
						{
							break;
						}
					}

					height = item.Bounds.Bottom;
					visibleAppointments++;
				}
			}
			return height;
		}


		/// <summary>
		/// Moves forward to the last date displayed in the scheduler.
		/// </summary>
		public void MoveNext()
		{
			int additionalDays = 0;

			// Month view jumps a whole page of m_weeks weeks, and week view jumps seven days; both
			// do it by setting Date from firstDate.
			if (this.effectiveView == ScheduleView.MonthView)
			{
				additionalDays = this.m_weeks * 7;
				this.Date = this.firstDate.AddDays(additionalDays);
			}
			else if (this.View == ScheduleView.WeekView)
			{
				additionalDays = 7;
				this.Date = this.firstDate.AddDays(additionalDays);
			}
			else if (this.View == ScheduleView.DayView)
			{
				// Day view slides the visible day list by one day: the new day after the last is
				// added and the first is dropped. Stepping past MaxDate leaves the list unchanged.
				if (this.dates.Count > 0)
				{
					DateTime newDate = this.dates[this.dates.Count-1].AddDays(1);
					if (newDate > this.MaxDate)
					{
						return;
					}
					this.dates.RemoveAt(0);
					this.dates.Add(newDate);
				}
			}
			else
			{
				this.Date = this.firstDate.AddDays(7);
			}
		}

		/// <summary>
		/// Moves backwards to the last date displayed in the scheduler.
		/// </summary>
		public void MovePrevious()
		{
			int additionalDays = 0;

			if (this.effectiveView == ScheduleView.MonthView)
			{
				additionalDays = this.m_weeks * 7;
				this.Date = this.firstDate.AddDays(-additionalDays);
			}
			else if (this.effectiveView == ScheduleView.WeekView)
			{
				additionalDays = 7;	
				this.Date = this.firstDate.AddDays(-additionalDays);
			}
			else if (this.View == ScheduleView.DayView)
			{
				// Stepping below MinDate leaves the list unchanged; otherwise the day before the
				// first is added and the last entry is removed.
				if (this.dates.Count > 0)
				{
					DateTime newDate = this.dates[0].AddDays(-1);
					if (newDate < this.MinDate)
					{
						return;
					}
					this.dates.RemoveAt(this.dates.Count-1);
					this.dates.Add(newDate);
				}
			}
			else
			{
				this.Date = this.firstDate.AddDays(-7);
			}	
		}

		/// <summary>
		/// Gets or sets the number of weeks displayed by the Schedule on month view.
		/// </summary>
		[LocalizableAttribute(true), DefaultValue(5), Category("Dates/Times"), Description("Indicates the number of weeks displayed by the Schedule on month view.")]
		public int Weeks
		{
			get
			{
				return m_weeks;
			}
			set
			{
				if (this.m_weeks != value)
				{
					// Values outside 1 to 6 are ignored without error, so the else branch below is
					// reached only by values that already passed this check.
					if ((value > 6) || (value < 1))
					{
						return;
					}
					if (value > 0)
					{
						this.m_weeks = value;
					}
					else
					{
						this.m_weeks = 1;
					}
					// The week count is then capped at the number of weeks in the min to max date
					// span, rounded up, by setting the property again. With a 20-day span and a
					// request of 5: 20 / 7 = 2 < 5, 20 % 7 = 6 so weeks = 3, and the nested set
					// stores 3. Its own repeat check computes 3 again, which equals m_weeks and
					// stops.
					int days = (int)this.maxDate.Subtract(this.minDate).TotalDays;
		
					if ((days / 7) < this.m_weeks)
					{
						int weeks = days / 7;										
						if (days % 7 != 0)
						{
							weeks++;
						}
						Weeks = weeks;
					}
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Outside day view the end is six days after the week start that GetStartDate computes, so
		/// both share the same week rules; in day view the date is its own end.
		/// </summary>
		private DateTime GetEndDate(DateTime date)
		{
			if (this.effectiveView != ScheduleView.DayView)
			{
                // Last day of the week holding the date, six days after its start.
                return this.GetStartDate(date).AddDays(6);
			}
			else
			{
				return date;
			}		
		}

		/// <summary>
		/// Outside day view it steps back to the first day of the date's week. In day view it only
		/// clamps the date up to minDate.
		/// </summary>
		private DateTime GetStartDate(DateTime date)
		{
			if (this.effectiveView != ScheduleView.DayView)
			{
				int firstDay;
				int startDay = this.GetDayNumber(date.DayOfWeek);
				// With weekend compression or week view and a Sunday week start, the week is
				// treated as starting on the day numbered 2, and m_workFirstDayOfWeek is set to
				// Monday as a side effect of this call.
				if ((this.m_compressWeekend == true) || (this.effectiveView == ScheduleView.WeekView))
				{
					if ((this.effectiveView != ScheduleView.DayView) && (this.m_firstDayOfWeek == ScheduleDayOfWeek.Sunday))
					{
						this.m_workFirstDayOfWeek = ScheduleDayOfWeek.Monday;
						startDay = this.GetDayNumber(date.DayOfWeek);
						firstDay = 2;
					}
					else
					{
						firstDay = this.GetDayNumber(this.m_firstDayOfWeek);				
					}
				}
				else
				{
					firstDay = this.GetDayNumber(this.m_firstDayOfWeek);
				}
												
									
				// Days to step back from the date to the first day of its week, wrapping through 7. With
				// startDay 3 and a week start of 5: 7 - (5 - 3) = 5 days back. Equal indexes step
				// back none.
				int daysBack = 7;
				if (startDay > firstDay)
				{
					daysBack = startDay - firstDay;
				}
				else if (startDay == firstDay)
				{
					daysBack = 0;
				}
				else
				{
					daysBack = 7 - (firstDay - startDay);
				}					
										
				// In day view the date is returned as given, time part included, unless it falls
				// before minDate.
				return date.Subtract(new TimeSpan(daysBack, 0, 0, 0));
			}
			else
			{
				if (date.Date < this.minDate.Date)
				{
					return this.minDate;
				}
				return date;
			}
		}

		private void CalculateDateRange()
		{
			// Work week layout is delegated entirely to SetWeekDates, and none of the range checks
			// or change events below run for it.
			if (this.isWorkWeek)
			{
				this.SetWeekDates(this.firstDate);
				return;
			}

			int days = 7;
			// The old range is captured before the list is cleared so that a change can be
			// detected after refilling.
			DateRange oldRange = this.DateRange;
			this.dates.ClearDates();
			if (this.effectiveView == ScheduleView.MonthView)
			{
				days = this.m_weeks * 7;
			}
			// firstDate is snapped to the start of its week first, so every page begins on the
			// configured week start.
			this.firstDate = this.GetStartDate(this.firstDate);
			DateTime date = this.firstDate;
			// If the page would run past the end of maxDate's week, Date is set one week earlier
			// and this pass stops without filling dates. The same happens below when the page
			// starts before minDate's week.
			if (this.firstDate.AddDays(days - 1) > this.GetEndDate(this.maxDate))
			{
				this.Date = this.firstDate.AddDays(-7);
				return;
			}
			if (this.firstDate < this.GetStartDate(this.minDate))
			{
				this.Date = this.GetStartDate(this.minDate);
				return;
			}
			// Fills consecutive days: 7 outside month view, or m_weeks * 7 in month view, for
			// example 35 with the default of five weeks.
			for (int i = 0; i < days; i++)
			{
				this.Dates.AddDate(date);
				date = date.AddDays(1);
			}
			DateRange newRange = this.DateRange;
			this.CalculateColumns();
			// DatesChanged is raised and relayout flagged only when the start or end of the range
			// moved, so repeated paints over the same range stay quiet.
			if ((newRange.End != oldRange.End) || (newRange.Start != oldRange.Start))
			{
				this.OnDatesChanged(EventArgs.Empty);
				this.m_datesChanged = true;
				this.needsRelayout = true;
			}
		}

		/// <summary>
		/// Establishes a BackColor for the specified date.
		/// </summary>
		/// <param name="date">The date being specified.</param>
		/// <param name="backColor">The BackColor to apply.</param>
		public void SetDateBackColor(DateTime date, Color backColor)
		{
			// An absent date gets a new column carrying a fresh style. That changes the set of
			// date columns, so the layout is invalidated; an existing column only needs a repaint.
			ScheduleColumn datesColumn = this.FindDateColumn(date.Date, 0, this.m_dateColumns.Count-1);
			if (datesColumn == null)
			{
				datesColumn = new ScheduleColumn(date.Date);
				datesColumn.Style = new ScheduleFormatStyle(this, PredefinedStyle.None);
				datesColumn.Style.BackColor = backColor;
				this.m_dateColumns.Add(datesColumn);
				this.InvalidateLayout();
				return;
			}
			if (datesColumn.Style == null)
			{
				datesColumn.Style = new ScheduleFormatStyle(this, PredefinedStyle.None);
			}
			datesColumn.Style.BackColor = backColor;
			this.Invalidate();
		}

		/// <summary>
		/// Establishes a ForeColor for the specified date.
		/// </summary>
		/// <param name="date">The date being specified.</param>
		/// <param name="foreColor">The ForeColor to apply.</param>
		public void SetDateForeColor(DateTime date, Color foreColor)
		{
			// Same lookup and create-or-update flow as SetDateBackColor, applied to the foreground
			// color.
			ScheduleColumn datesColumn = this.FindDateColumn(date.Date, 0, this.m_dateColumns.Count-1);
			if (datesColumn == null)
			{
				datesColumn = new ScheduleColumn(date.Date);
				datesColumn.Style = new ScheduleFormatStyle(this, PredefinedStyle.None);
				datesColumn.Style.ForeColor = foreColor;
				this.m_dateColumns.Add(datesColumn);
				this.InvalidateLayout();
				return;
			}
			if (datesColumn.Style == null)
			{
				datesColumn.Style = new ScheduleFormatStyle(this, PredefinedStyle.None);
			}
			datesColumn.Style.ForeColor = foreColor;
			this.Invalidate();
		}

		/// <summary>
		/// Establishes a ScheduleFormatStyle for the specified date.
		/// </summary>
		/// <param name="date">The date being specified.</param>
		/// <param name="style">The ScheduleFormatStyle to apply.</param>
		public void SetDateFormatStyle(DateTime date, ScheduleFormatStyle style)
		{
			ScheduleColumn datesColumn = this.FindDateColumn(date.Date, 0, this.m_dateColumns.Count-1);
			// The style is bound to this control before use, so a null style throws here before
			// any column is touched.
			style.Schedule = this;
			if (datesColumn == null)
			{
				datesColumn = new ScheduleColumn(date.Date);
				datesColumn.Style = style;
				this.m_dateColumns.Add(datesColumn);
				this.InvalidateLayout();
				return;
			}			
			// An existing column's style is replaced outright, dropping any colors set earlier
			// through SetDateBackColor or SetDateForeColor.
			datesColumn.Style = style;			
			this.Invalidate();
		}

		/// <summary>
		/// Recursive binary search over m_dateColumns between low and high inclusive. It relies on
		/// the list being ordered by Date ascending and returns null once the bounds cross,
		/// including for an empty list, where high is -1.
		/// </summary>
		private ScheduleColumn FindDateColumn(DateTime date, int low, int high)
		{
			if (low > high)
			{
				return null;
			}
			// Midpoint of the current bounds; for low 0 and high 4 it probes index 2, then 0..1 or
			// 3..4.
			int middle = (high + low) / 2;
			ScheduleColumn dateColumn = this.m_dateColumns[middle];
			int comparison = dateColumn.Date.CompareTo(date);
			if (comparison == 0)
			{
				return dateColumn;
			}
			if (comparison > 0)
			{
				return this.FindDateColumn(date, low, middle - 1);
			}
			return this.FindDateColumn(date, middle + 1, high);
		}

		private void SetDayNameHeaders(Graphics g)
		{
			DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo;
			bool namesFit = true;
			string headerText;
			// Full day names are tried first. The first one that is as wide as its cell or wider
			// stops the loop, and every header is then rewritten with abbreviated names, so all
			// headers keep the same style.
			foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
			{
				// With a compressed weekend the Saturday cell also stands for Sunday, so its text
				// joins both day names.
				if (this.m_compressWeekend && (cell.DayOfWeek == DayOfWeek.Saturday))
				{
					headerText = string.Concat(formatInfo.GetDayName(cell.DayOfWeek), "", formatInfo.GetDayName(DayOfWeek.Sunday));
				}
				else
				{
					headerText = formatInfo.GetDayName(cell.DayOfWeek);
				}
				SizeF textSize = g.MeasureString(headerText, this.MonthFont, 0);
				int textWidth = (int)textSize.Width;
				if (textWidth >= cell.Bounds.Width)
				{
					namesFit = false;
					break;
				}
				cell.Text = headerText;
			}
			if (!namesFit)
			{
				foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
				{
					if (this.m_compressWeekend && (cell.DayOfWeek == DayOfWeek.Saturday))
					{
						headerText = string.Concat(formatInfo.GetAbbreviatedDayName(cell.DayOfWeek), "", formatInfo.GetAbbreviatedDayName(DayOfWeek.Sunday));
					}
					else
					{
						headerText = formatInfo.GetAbbreviatedDayName(cell.DayOfWeek);
					}
					cell.Text = headerText;
				}
			}
		}

		private void CreateDateHeaders(Graphics g)
		{
			bool datesFit = true;
			string headerText;
			ScheduleFormatStyle headerStyle = new ScheduleFormatStyle(this.m_columnFormatStyle);
			// One header cell is built per column, one row high at the column's top. A column
			// reaching past the client right edge loses a pixel of width.
			foreach (ScheduleColumn column in this.columns)
			{
				headerText = column.Date.ToLongDateString();
				Rectangle bounds = column.Bounds;
				bounds.Height = this.rowHeight;
				if (bounds.Right > this.GetClientRight())
				{
					bounds.Width -= 1;
				}
				ScheduleHeaderCell cell = new ScheduleHeaderCell(bounds, headerText);
				cell.Date = column.Date;
				SizeF textSize = g.MeasureString(headerText, this.GetCalendarFont(headerStyle), 0);
				int textWidth = (int)textSize.Width;
				// A single long date that does not fit switches every header to the short date
				// form below.
				if (textWidth >= cell.Bounds.Width)
				{
					datesFit = false;
				}
				this.m_calendarHeaders.Add(cell);
			}
			// A non-empty custom format overrides both long and short forms, whatever their fit,
			// and is formatted with the application's current culture.
			if (this.customDateFormat != "")
			{
				foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
				{
					cell.Text = cell.Date.Date.ToString(this.customDateFormat, Application.CurrentCulture);
				}
			}
			else if (!datesFit)
			{
				foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
				{
					cell.Text = cell.Date.Date.ToShortDateString();
				}
			}
			// The merged copy of the column style is used only for font measurement, so its
			// brushes are released here.
			headerStyle.DisposeBrushes();
		}

		private void DrawHeader(Graphics g, Rectangle bounds, ScheduleColumn column, string headerText, StringFormat format)
		{
			Brush backBrush = null;
			Brush foreBrush = null;
			ScheduleFormatStyle style = null;
			Font font = null;
			// Month view starts from the header style and merges the month header style on
			// even-numbered months, then any per-date column style. Other views start from the
			// column header style.
			if (this.View == ScheduleView.MonthView)
			{
				style = new ScheduleFormatStyle(this.m_headerFormatStyle);
				if ((column.Date.Month % 2) == 0)
				{
					style = style.Merge(this.m_monthHeaderFormatStyle);
				}
				if (column.Style != null)
				{
					style = style.Merge(column.Style);
				}
				// Without focus, and unless HideSelection is Always, only HighlightInactive merges
				// the inactive selected style. With focus, or when HideSelection is Always, the
				// selected header style is merged.
				if ((this.ContainsFocus == false) && ((this.m_hideSelection == Janus.Windows.Schedule.HideSelection.Always) == false))
				{
					if (this.m_hideSelection == Janus.Windows.Schedule.HideSelection.HighlightInactive)
					{
						style = style.Merge(this.m_selectedInactiveHeaderFormatStyle);
					}
				}
				else
				{
					style = style.Merge(this.m_selectedHeaderFormatStyle);
				}
			}
			else
			{
				style = new ScheduleFormatStyle(this.m_columnFormatStyle);
				if ((this.ContainsFocus == false) && ((this.m_hideSelection == Janus.Windows.Schedule.HideSelection.Always) == false))
				{
					if (this.m_hideSelection == Janus.Windows.Schedule.HideSelection.HighlightInactive)
					{
						style = style.Merge(this.m_selectedInactiveHeaderFormatStyle);
					}
				}
				else
				{
					style = style.Merge(this.m_selectedHeaderFormatStyle);
				}
			}
			backBrush = style.GetBackBrush(bounds);
			if (backBrush != null)
			{
				g.FillRectangle(backBrush, bounds);
			}
			// Each brush may be null, in which case that part is not painted. The merged style's
			// brushes are disposed once the header is drawn.
			foreBrush = style.GetForegroundBrush(this.ForeColor);
			font = this.GetCalendarFont(style);				
			if (foreBrush != null)
			{
				g.DrawString(headerText, font, foreBrush, bounds, format);
			}					
			style.DisposeBrushes();			
		}

		internal Font GetCalendarFont(ScheduleFormatStyle style)
		{
			// The font is chosen from View rather than the effective view. A style, when given,
			// can override the per-view base font.
			if (this.View == ScheduleView.DayView)
			{
				if (style != null)
				{
					return style.GetFont(this.DayFont);
				}
				else
				{
					return this.DayFont;
				}
			}
			else if (this.View == Janus.Windows.Schedule.ScheduleView.WeekView)
			{
				if (style != null)
				{
					return style.GetFont(this.WeekFont);
				}
				else
				{
					return this.WeekFont;
				}
			}
			else
			{
				if (style != null)
				{
					return style.GetFont(this.MonthFont);
				}
				else
				{
					return this.MonthFont;
				}
			}
		}

		private void DrawSchedule(Graphics g)
		{
			// While a recalculation is running, the call only lifts SuspendRedraw and returns, and
			// no layout is done.
			this.SetTheme(null);

			bool doDispose = false;
			if (this.Recalculating == true)
			{
				base.SuspendRedraw = false;
				return;
			}			

			// A Graphics object is created only when none was passed in, and only that one is
			// disposed at the end.
			if (g == null)
			{
				g = this.CreateGraphics();
				doDispose = true;
			}
							
			// The date range and appointment columns are refreshed before any cell is placed,
			// because the loop below walks this.dates.
			this.CalculateDateRange();						
			this.VerifyAppointmentColumns();
												
			int headerHeight = this.rowHeight;
			this.SetScrollRange(0, 104, 1, this.scrollWeekOrigin);
			base.ShowScrollBar(true);
			int cellHeight = 0;
			int top = this.ClientRectangle.Top;

			// The client height is split into three cell rows, less one header row when grouped
			// owner headers are shown. Width is split into two columns.
			if ((this.GroupAppointments == false) || (this.m_showColumnHeaders == false))
			{
				cellHeight = this.ClientRectangle.Height/3;
			}
			else
			{
				cellHeight = (this.ClientRectangle.Height - headerHeight) / 3;
				top = top + headerHeight;
			}

			int firstTop = top;
			int columnWidth = this.ClientRectangle.Width / 2;
			int widthRemainder = this.ClientRectangle.Width % 2;
			int heightRemainder = this.ClientRectangle.Height % 3;
			// Both remainders are incremented, and these values are added later. For width 401,
			// columnWidth is 200 and widthRemainder becomes 2, so the second column is 202 wide.
			widthRemainder++;
			heightRemainder++;

			this.columns.Clear();
			Rectangle bounds = Rectangle.Empty;
			// Saturday and Sunday share one cell split in half, with Sunday taking the odd pixel.
			// With cellHeight 101, Saturday is 50 high and Sunday 51.
			int halfHeight = cellHeight / 2;
			int halfRemainder = cellHeight % 2;
			ScheduleColumn cell;
			int columnsAdded = 1;
			int left = this.ClientRectangle.Left;
			this.m_calendarHeaders = new ScheduleColumnHeadersCollection();
			this.m_rectangleClient = this.ClientRectangle;
			// Dates are stacked down a column. When the next step would pass the client bottom,
			// the cell absorbs the height remainder and placement moves to the top of the next
			// column. Saturday never moves on, so Sunday stays below it.
			foreach (DateTime date in this.dates)
			{
				// columnsAdded reaches 2 only after the first column change, so the width
				// remainder is added once, to the second column.
				if (columnsAdded == 2)
				{
					columnWidth = columnWidth + widthRemainder;
					columnsAdded = 0;
				}				
				int step = cellHeight;
				if (date.DayOfWeek == DayOfWeek.Saturday)
				{
					bounds = new Rectangle(left, top, columnWidth, halfHeight);
					// Existing date columns from the SetDate methods are reused with new bounds so
					// their styles carry into drawing; other dates get new cells.
					cell = this.FindDateColumn(date, 0, this.m_dateColumns.Count-1);
					if (cell == null)
					{
						cell = new ScheduleColumn(date, bounds);
					}
					else
					{
						cell.Bounds = bounds;
					}
					step = halfHeight;					
				}
				else if (date.DayOfWeek == DayOfWeek.Sunday)
				{
					bounds = new Rectangle(left, top, columnWidth, halfHeight + halfRemainder);
					cell = this.FindDateColumn(date, 0, this.m_dateColumns.Count-1);
					if (cell == null)
					{
						cell = new ScheduleColumn(date, bounds);
					}
					else
					{
						cell.Bounds = bounds;
					}
					step = halfHeight + halfRemainder;					
				}
				else
				{
					bounds = new Rectangle(left, top, columnWidth, cellHeight);
					cell = this.FindDateColumn(date, 0, this.m_dateColumns.Count-1);
					if (cell == null)
					{
						cell = new ScheduleColumn(date, bounds);
					}
					else
					{
						cell.Bounds = bounds;
					}
				}
					
				if (bounds.Bottom + step > this.GetClientBottom())
				{
					cell.Bounds.Height = cell.Bounds.Height + heightRemainder;
					if (date.DayOfWeek != DayOfWeek.Saturday)
					{
						left = left + columnWidth;
						top = firstTop;
						columnsAdded++;
					}					
				}					
				else
				{					
					top = top + step;
				}

				// Dates outside the min and max range hide their footer. The mouse handlers treat
				// such cells as not selectable.
				if ((date < this.minDate) || (date > this.maxDate))
				{
					cell.ShowFooter = false;
				}
				else
				{
					cell.ShowFooter = true;
				}

				if (this.GroupAppointments)
				{
					cell.Owner = this.CurrentOwner;
				}
				this.columns.Add(cell);
			}
			this.CreateDateHeaders(g);
            this.LayoutAppointments();
			if (doDispose)
			{
				g.Dispose();
				g = null;
			}
			
			layoutPending = false;
		}

		/// <summary>
		/// Owner-specific hour ranges for the weekday take precedence when the owner has any;
		/// otherwise, or with no owner, the control-wide ranges for that weekday are returned.
		/// </summary>
		private ScheduleHourRangeCollection FindHourRanges(DateTime date, ScheduleAppointmentOwner owner)
		{
			ScheduleHourRangeCollection ranges = null;

			if (owner != null)
			{
				ranges = owner.DayViewHourRanges.FindDayOfWeek(this.ToScheduleDayOfWeek(date.DayOfWeek));
				if (ranges.Count > 0)
				{
					return ranges;
				}									
			}
			ranges = this.DayViewHourRanges.FindDayOfWeek(this.ToScheduleDayOfWeek(date.DayOfWeek));
			return ranges;
		}

		private ScheduleHourRangeCollection GetDayViewHourRanges(ArrayList appointmentColumns, DateTime date, ScheduleAppointmentOwner owner)
		{
			// Returns the first column matching both date and owner. With no match a new empty
			// collection is returned, and it is not stored anywhere.
			foreach (ScheduleColumn column in appointmentColumns)
			{
				if ((column.Date == date) && (column.Owner == owner))
				{
					return column.DayViewHourRanges;
				}
			}
			return new ScheduleHourRangeCollection(this);
		}


		private void GenerateAppointment(int rowIndex)
		{
			ScheduleAppointment appointment = null;
			// Values are read through the bound field descriptors from the currency manager's row.
			// Null or DBNull leave the defaults: MinValue dates and an empty description. Non-null
			// values must be DateTime or string, or the casts throw.
			if (this.start_desc != null)
			{
				object startDate, endDate, descValue;
				object owner = null;
				DateTime start = DateTime.MinValue;
				DateTime end = DateTime.MinValue;
				string description = string.Empty;
				startDate = this.start_desc.GetValue(this.currency_manager.List[rowIndex]);
				if ((startDate != null) && (startDate != System.DBNull.Value))
				{
					start = (DateTime) startDate;
				}
				if (this.end_desc != null)
				{
					endDate = this.end_desc.GetValue(this.currency_manager.List[rowIndex]);
					if ((endDate != null) && (endDate != DBNull.Value))
					{
						end = (DateTime) endDate;
					}
				}
				if (this.text_desc != null)
				{
					descValue = this.text_desc.GetValue(this.currency_manager.List[rowIndex]);
					if ((descValue != null) && (descValue != DBNull.Value))
					{
						description = (string) descValue;
					}
				}
				if (this.owner_desc != null)
				{
					owner = this.owner_desc.GetValue(this.currency_manager.List[rowIndex]);
				}
				// An end still at MinValue, unbound or empty, selects the constructor without an
				// end.
				if (end != DateTime.MinValue)
				{
					appointment = new ScheduleAppointment(start, end, description);
				}
				else
				{
					appointment = new ScheduleAppointment(start, description);
				}
				// Only DBNull is filtered, so a null owner value is still assigned.
				if (owner != DBNull.Value)
				{
					appointment.Owner = owner;
				}
				
			}
			if (appointment != null)
			{
				appointment.Row = this.currency_manager.List[rowIndex];
				appointment.Schedule = this;
				// Rows before the last list position are inserted at their own index; the last
				// row, or any later one, is appended. With 5 rows, rowIndex 3 inserts at 3 and
				// rowIndex 4 appends.
				if (rowIndex < (this.m_appointmentList.Count -1))
				{
					this.needsRelayout = true;
					this.appointments.Insert(rowIndex, appointment);
				}
				else
				{					
					this.needsRelayout = true;
					this.appointments.Add(appointment);					
				}
				// Row and Schedule are set only while the appointment is inserted or added, then
				// cleared again.
				appointment.Row = null;
				appointment.Schedule = null;
			}
		}

		private void LoadData()
		{
			// A missing source leaves the current appointments untouched; an emptied one clears them.
			if (this.currency_manager != null)
			{
					PerformFetch();					
			}
		}

		private void DeleteAppointment(ScheduleAppointment appointment)
		{
			// Read-only controls and controls with no data source leave the data untouched.
			if ((this.m_readOnly == false) && (this.currency_manager != null))
			{								
				// syncWithDataSource is turned off while the row is removed and restored
				// afterwards, on success and on failure. A failed removal is swallowed without
				// rethrowing.
				this.syncWithDataSource = false;
				try
				{
					object row;
					// The appointment's own row is preferred; otherwise the row is looked up by
					// its Index in the bound list.
					if (appointment.Row != null)
					{
						row = appointment.Row;
					}
					else
					{
						row = this.currency_manager.List[appointment.Index];
					}

					// Editable rows are wrapped in BeginEdit and EndEdit around the removal from
					// the currency manager.
					if (row is IEditableObject)
					{
						((IEditableObject)row).BeginEdit();
					}

					this.currency_manager.RemoveAt(appointment.Index);

					if (row is IEditableObject)
					{
						((IEditableObject)row).EndEdit();
					}
				}
				catch
				{
					this.syncWithDataSource = true;
				}	
				// Index -1 marks the appointment as no longer mapped to a data row, even after a
				// failed removal.
				appointment.Index = -1;	
				this.syncWithDataSource = true;		
			}

		}

		/// <summary>
		/// Gets or sets whether the user can resize day columns.
		/// </summary>
		/// <value>Specifies whether the user can resize day columns when in day or work week view.</value>
		[DefaultValue(true)]
		[Description("Determines whether the user can resize day columns when in day or work week view.")]
		public bool AllowDayResize
		{
			get
			{
				return this.m_allowDayResize;
			}
			set
			{
				this.m_allowDayResize = value;
			}
		}

		[Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))] 
		[DefaultValue(Janus.Windows.Schedule.AllowAppointmentDrag.All)]
		[Category("Behavior")]
		[Description("Indicates which options the user has when dragging appointments.")]
		public AllowAppointmentDrag AllowAppointmentDrag
		{
			get
			{
				return this.m_allowAppointmentDrag;
			}
			set
			{
				// The new value is pushed to every existing display item. All-day items are
				// updated only in day view.
				if (this.m_allowAppointmentDrag != value)
				{					
					this.m_allowAppointmentDrag = value;
					foreach (AppointmentItem column in this.appointmentItems)
					{
						column.AllowAppointmentDrag = value;
					}
					if (this.effectiveView == ScheduleView.DayView)
					{
						foreach (AppointmentItem column in this.allDayItems)
						{
							column.AllowAppointmentDrag = value;
						}
					}
				}
			}
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Indicates whether edits are allowed")]
		public bool AllowEdit
		{
			get
			{
				return this.m_allowEdit;
			}
			set
			{
				// Same propagation as AllowAppointmentDrag: timed items always, all-day items only
				// in day view.
				if (this.m_allowEdit != value)
				{					
					this.m_allowEdit = value;
					foreach (AppointmentItem column in this.appointmentItems)
					{						
						column.AllowAppointmentEdit = value;
					}
					if (this.effectiveView == ScheduleView.DayView)
					{
						foreach (AppointmentItem column in this.allDayItems)
						{							
							column.AllowAppointmentEdit = value;
						}
					}
				}
			}
		}

		private void ShowOwnerDropDown(Rectangle bounds, bool capture)
		{
			this.m_ownerDropDownShown = true;
			this.m_ownerDropDown.SetSelectedOwner(this.CurrentOwner);
			// A list taller than the control below the owner header is clamped to that space,
			// rounded down to whole rows, and padded by the border on both sides, with a scroll
			// bar over the owners. With Height 300, header 20, rowHeight 18 and border 1: 280
			// becomes 270, then 272, and 15 rows are visible.
			if (bounds.Height > this.Height - this.m_ownerHeaderBounds.Height)
			{
				bounds.Height = this.Height - this.m_ownerHeaderBounds.Height;
				bounds.Height -= bounds.Height % this.rowHeight;
				bounds.Height += this.m_borderWidth * 2;
				this.m_ownerDropDown.ShowScrollBar(true);
				int visibleRows = bounds.Height / this.rowHeight;
				this.m_ownerDropDown.SetScrollRange(0, this.owners.Count - 1, visibleRows, 0);
			}
			else
			{
				this.m_ownerDropDown.ShowScrollBar(false);
			}
			this.m_ownerDropDown.Drop(bounds, this, this.owners, this.rowHeight);
			this.m_ownerDropDown.Capture = capture;
		}

		/// <summary>
		/// Ends editing the current appointment.
		/// </summary>
		public void EndEdit()
		{
			if (this.CurrentEdit != null)
			{
				this.EndEditAppointment();
			}
		}

		/// <summary>
		/// Ends editing the current appointment.
		/// </summary>
		public void EndEdit(bool cancel)
		{
			if (this.CurrentEdit != null)
			{
				if (!cancel)
				{
					this.EndEditAppointment();
					return;
				}
                // Cancelling hands the current edit's text box to CancelEdit instead of committing
                // the text.
                this.CancelEdit(this.CurrentEdit.TextBox);
			}
		}

		/// <summary>
		/// Starts editing the specified appointment.
		/// </summary>
		/// <param name="appointment">The appointment to edit.</param>
		public void StartEdit(ScheduleAppointment appointment)
		{
			// Nothing happens unless editing is allowed and the appointment belongs to this
			// control's collection.
			if ((this.AllowEdit == true) && (this.appointments.Contains(appointment) == true))
			{
				// Any open edit is ended first, then the appointment is selected and scrolled into
				// view before its display item is looked up.
				this.EndEditAppointment();
				this.m_appointmentBeingEdited = appointment;
				this.m_appointmentBeingEdited.Selected = true;
                this.EnsureVisible(appointment);
				AppointmentItem display = this.FindDisplayItem(appointment);
				// With no display item yet, the current view's layout is rebuilt once and the
				// lookup retried. If there is still none, no editor is started.
				if (display == null)
				{
					if (this.effectiveView == ScheduleView.DayView)
					{
						this.LayoutDayAppointments();
					}
                    else if (this.effectiveView == ScheduleView.WeekView)
					{
						this.LayoutAppointments();
					}
					else if (this.effectiveView == ScheduleView.MonthView)
					{
						this.LayoutMonthAppointments();
					}
					display = this.FindDisplayItem(appointment);
				}

				if (display != null)
				{
					this.start_main_edit(display, this.m_appointmentBeingEdited.Text);
				}				
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// While the left button is held on a pressed display, moves go only to that display,
			// for example to drag it. With the left button held otherwise, timed items are not
			// hit-tested here.
			if ((e.Button == MouseButtons.Left) && (this.HoverDisplay != null))
			{
				if (this.HoverDisplay.MouseDown)
				{
					this.HoverDisplay.OnMouseMove(e);
					return;
				}
			}
			else
			{
				foreach (AppointmentItem display in this.appointmentItems)
				{
					if (display.Bounds.Contains(e.X, e.Y))
					{
						this.SetHover(display.Appointment);
						this.SetHoverDate(display.Date.Date);
						display.OnMouseMove(e);
						return;
					}
				}
			}

			if (this.effectiveView == ScheduleView.DayView)
			{
				foreach (AppointmentItem display in this.allDayItems)
				{
					if (display.Bounds.Contains(e.X, e.Y))
					{
						this.SetHover(display.Appointment);
						this.SetHoverDate(display.Date.Date);
						display.OnMouseMove(e);
						return;
					}
				}
			}

			// From here on nothing is under the pointer, so hover is cleared before column
			// resizing, header tracking or selection are handled.
			this.SetHover(null);
			this.SetHoverDate(DateTime.MinValue);

			if (this.m_readOnly)
			{
				return;
			}

			Point point = new Point(e.X, e.Y);
			// A splitter drag turns into a drag-drop of DayColumns once the cursor leaves the drag
			// rectangle. AllowDrop is forced on for the operation and restored after it.
			if ((e.Button == MouseButtons.Left) && (this.m_dragStartPoint != Point.Empty) && this.m_resizingDayColumns && (this.draggedAppointments.Count == 0))
			{
				Point cursorPosition = Cursor.Position;
				if (this.IsOutsideDragRectangle(cursorPosition.X, cursorPosition.Y))
				{
					this.m_resizingDayColumns = true;
					bool allowDrop = this.AllowDrop;
					this.AllowDrop = true;
					this.m_mouseDownPoint = Point.Empty;
					this.DoDragDrop(this.DayColumns, DragDropEffects.All);
					// After the drop, the column count is recomputed from the dropped width. With
					// client right 804, time column 64 and day width 150: (804 - 60) / 150 = 4
					// columns.
					if (this.m_dayColumnWidth != -1)
					{
						this.DayColumns = (this.GetClientRight() - (this.m_timeColumnWidth - 4)) / this.m_dayColumnWidth;
					}
					this.AllowDrop = allowDrop;
					this.Invalidate(true);
					this.m_resizingDayColumns = false;
					this.m_dragStartPoint = Point.Empty;
				}
				return;
			}

			// In day view with more than one column and no drag, a 5-pixel strip left of each
			// column's edge acts as a splitter. Hovering it with no appointment under the pointer
			// arms resizing and shows the split cursor.
			if (this.m_allowDayResize && (this.columns.Count > 1) && (this.effectiveView == ScheduleView.DayView) && (this.draggedAppointments.Count == 0))
			{
				if (this.GetAppointmentAt(e.X, e.Y) == null)
				{
					foreach (ScheduleColumn column in this.columns)
					{
						Rectangle splitter = new Rectangle(column.Bounds.X - 5, this.m_dayColumnsTop, 5, column.Bounds.Height);
						if (splitter.Contains(e.X, e.Y))
						{
							this.m_resizingDayColumns = true;
							this.SetCursor(Cursors.VSplit);
							return;
						}
					}
				}
			}
			this.m_resizingDayColumns = false;
			this.SetCursor(null);

			if ((this.HeaderAppearance == Appearance.PopUp) && !this.IsThemed(ThemedArea.Headers))
			{
				ScheduleHeaderCell hotCell = this.GetHeaderCellAt(point.X, point.Y);
				this.SetHotHeader(hotCell);
			}

			// Drag selection needs multiselect, an anchor, a held left button and no appointment
			// drag. It extends the range from the anchor to the slot under the pointer.
			if ((e.Button == MouseButtons.Left) && this.m_multiSelect && (this.selectionAnchor != DateTime.MinValue) && !this.m_canDrag && !this.m_dragging && this.m_mouseLeftDown)
			{
				DateTime time = DateTime.MinValue;
				if (this.effectiveView == ScheduleView.DayView)
				{
					this.ScrollToPoint(point);
					// Points over the all-day panel leave time at MinValue, so no selection change
					// happens there.
					if ((this.allDayPanel == null) || !this.allDayPanel.Bounds.Contains(e.X, e.Y))
					{
						DateTime pointTime = this.CalculateTime(point);
						if (pointTime != DateTime.MinValue)
						{
							time = pointTime;
						}
						else
						{
							return;
						}
					}
				}
				else
				{
					ScheduleColumn column = this.GetColumnAt(point);
					// Columns outside the min to max range, or no column at all, end the selection
					// update.
					if ((column == null) || !column.ShowFooter)
					{
						return;
					}
					DateTime columnDate = column.Date.Date;
					if (!columnDate.Equals(DateTime.MinValue))
					{
						time = columnDate;
					}
					else
					{
						return;
					}
				}

				if (time != DateTime.MinValue)
				{
					// Ranges always run forward and include the end slot. With anchor 10:00 and a
					// 30-minute interval, pointing at 9:00 gives 9:00 to 10:30 and pointing at
					// 11:00 gives 10:00 to 11:30.
					if (time < this.selectionAnchor)
					{
						if (time != this.m_selectedDateRange.Start)
						{
							// The selection is invalidated before and after the change so that
							// both the old and the new areas repaint.
							this.InvalidateSelection();
							if (this.effectiveView == ScheduleView.DayView)
							{
								this.SetSelectedRange(time, this.selectionAnchor.AddMinutes(this.minuteInterval));
							}
							else
							{
								this.SetSelectedRange(time, this.selectionAnchor.AddDays(1));
							}
							this.InvalidateSelection();
						}
					}
					else if ((time != this.m_selectedDateRange.Start) || (time != this.m_selectedDateRange.End))
					{
						this.InvalidateSelection();
						if (this.effectiveView == ScheduleView.DayView)
						{
							this.SetSelectedRange(this.selectionAnchor, time.AddMinutes(this.minuteInterval));
						}
						else
						{
							this.SetSelectedRange(this.selectionAnchor, time.AddDays(1));
						}
						this.InvalidateSelection();
					}
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Hover, cursor and the base leave event are handled only when the cursor really is
			// outside the client area. The hot header is cleared either way.
			Point point = Cursor.Position;
			point = this.PointToClient(point);
			if (!this.ClientRectangle.Contains(point))
			{
				base.OnMouseLeave(e);
				this.SetHover(null);
				this.SetHoverDate(DateTime.MinValue);
				this.SetCursor(null);
			}
			this.SetHotHeader(null);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// The wheel scrolls only outside day view, on a created and non-empty control without
			// m_wheelDisabled, and only while the scroll bar is visible. Each notch moves
			// scrollWeekOrigin by one, and a negative delta moves forward.
			if (this.Created && (this.ClientRectangle.Width > 0) && (this.ClientRectangle.Height > 0) && !this.m_wheelDisabled && (this.effectiveView != ScheduleView.DayView))
			{
				if (e.Delta < 0)
				{
					if (base.IsScrollBarVisible())
					{
						this.SetScrollValue(this.scrollWeekOrigin + 1);
					}
				}
				else if ((e.Delta > 0) && base.IsScrollBarVisible())
				{
					this.SetScrollValue(this.scrollWeekOrigin - 1);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			
			// m_mouseLeftDown is set on a left press but not cleared by other buttons, which clear
			// only m_mouseDown.
			if (e.Button == MouseButtons.Left)
			{
				this.m_mouseDown = true;
				this.m_mouseLeftDown = true;
			} 
			else
			{
				this.m_mouseDown = false;
			}

			// Outside user mode the button flags are still recorded, but nothing else is done.
			if (!this.IsUserMode())
			{
				return;
			}

			this.Focus();
			this.m_canDrag = false;			
			if (e.Button == MouseButtons.Left)
			{
				bool noClick = true;					

				// The previous hover display's pressed state is reset before the new hit test.
				if (this.HoverDisplay != null)
				{
					this.HoverDisplay.MouseDown = false;
				}

				foreach (AppointmentItem column in this.appointmentItems)
				{
					if (column.Bounds.Contains(e.X, e.Y))
					{
						this.SetHover(column.Appointment);
						this.SetHoverDate(column.Date.Date);
						column.OnMouseDown(e);
						noClick = false;
						break;
					}						
				}

				if ((this.effectiveView == ScheduleView.DayView))
				{
					foreach (AppointmentItem column in this.allDayItems)
					{
						if (column.Bounds.Contains(e.X, e.Y))
						{
							this.SetHover(column.Appointment);
							this.SetHoverDate(column.Date.Date);
							column.OnMouseDown(e);
							noClick = false;
							break;
						}
					}
				}
				// A click on no appointment clears hover and pending drags and ends any open edit,
				// keeping its text; a refused text keeps the edit open. A click on an appointment is
				// left to its display.
				if (noClick == true)
				{
					this.SetHover(null);
					this.SetHoverDate(DateTime.MinValue);
					this.draggedAppointments.Clear();
					if (!this.ValidateEdit())
					{
						return;
					}
					this.m_appointmentBeingEdited = null;
					if (this.m_textBoxEdit != null)
					{
						this.m_textBoxEdit.Close();
						this.m_textBoxEdit = null;
					}
				}
				else
				{
					return;
				}

				
				// The press point is kept for later drag and selection handling.
				this.m_mouseDownPoint = new Point(e.X, e.Y);
                
				if (this.effectiveView == ScheduleView.DayView)
				{
					// The drag start is recorded only when the press lands on an armed splitter,
					// which the resize branch of OnMouseMove requires.
					if (this.m_resizingDayColumns == true)
					{
						this.m_dragStartPoint = Cursor.Position;
					}
					else
					{
						this.m_dragStartPoint = Point.Empty;
					}

                    if ((this.allDayPanel == null) || (!this.allDayPanel.Bounds.Contains(e.X, e.Y)))
					{
						DateTime time = this.CalculateTime(this.m_mouseDownPoint);                            
						if (!time.Equals(DateTime.MinValue))
						{                            
							// Shift with an existing anchor extends from the anchor without moving
							// it. A plain click selects one interval and makes the time both
							// anchor and focus.
							if ((Control.ModifierKeys == Keys.Shift) && (this.selectionAnchor != DateTime.MinValue))
							{
								this.InvalidateSelection();
								if (time > this.selectionAnchor)
								{
									this.SetSelectedRange(new DateRange(this.selectionAnchor, time.AddMinutes(this.minuteInterval)));
								}
								else
								{
									this.SetSelectedRange(new DateRange(time, this.selectionAnchor.AddMinutes(this.minuteInterval)));
								}
								this.InvalidateSelection();
							}
							else
							{
								this.InvalidateSelection();

                                this.SetSelectedRange(time, time.AddMinutes(this.minuteInterval));
								
								this.selectionAnchor = time;								
                                this.selectionFocus = time;

								this.InvalidateSelection();
							}															
						}
					}
                    else
					{						
						DateTime date = DateTime.MinValue;                        
						// The all-day panel selects by whole day, using the column whose
						// horizontal span holds the click.
						foreach (ScheduleColumn header in this.allDayPanel.columns)
						{
							if (header.Bounds.Contains(e.X, header.Bounds.Top))
							{
								date = header.Date.Date;
								break;
							}
						}
						
						if (!date.Equals(DateTime.MinValue))
						{
							if ((Control.ModifierKeys == Keys.Shift) && (this.selectionAnchor != DateTime.MinValue))
							{
								this.InvalidateSelection();
								if (date > this.selectionAnchor)
								{
									this.SetSelectedRange(new DateRange(this.selectionAnchor, date.AddDays(1)));
								}
								else
								{
									this.SetSelectedRange(new DateRange(date, this.selectionAnchor.AddMinutes(this.minuteInterval)));
								}
								this.InvalidateSelection();
							}
							else
							{
								this.InvalidateSelection();

								this.SetSelectedRange(date, date.AddDays(1));

								this.selectionAnchor = date;
								this.selectionFocus = date;

								this.InvalidateSelection();
							}																					
						}
					}

					// In grouped day view, a click on an owner area makes that owner current and
					// ends handling there.
					if (this.GroupAppointments)
					{
						ScheduleAppointmentOwner possibleOwner = this.GetOwnerAt(e.X, e.Y);
						if (possibleOwner != null)
						{
							this.CurrentOwner = possibleOwner;				
							return;
						}
					}
				}
				else
				{
					ScheduleColumn column = this.GetColumnAt(this.m_mouseDownPoint);
					// Clicks outside any selectable column can only hit the owner header, which
					// raises its click handling.
					if ((column == null) || !column.ShowFooter)
					{
						if (this.m_ownerHeaderBounds.Contains(e.X, e.Y))
						{
							this.OnOwnerHeaderClick();
						}
						return;
					}

					DateTime date = column.Date.Date;
					if (!date.Equals(DateTime.MinValue))
					{
						// Shift-click extends the day selection from the anchor in either
						// direction and returns without moving the anchor; a plain click selects
						// that single day.
						if ((Control.ModifierKeys == Keys.Shift) && (this.selectionAnchor != DateTime.MinValue))
						{
							this.InvalidateSelection();
							if (date > this.selectionAnchor)
							{
								this.SetSelectedRange(new DateRange(this.selectionAnchor, date.AddDays(1)));
							}
							else
							{
								this.SetSelectedRange(new DateRange(date, this.selectionAnchor.AddDays(1)));
							}
							this.InvalidateSelection();
							return;
						}

						this.InvalidateSelection();
						this.SetSelectedRange(date, date.AddDays(1));
						this.selectionAnchor = date;
						this.selectionFocus = date;
						this.InvalidateSelection();
					}
				}
			}
		}
	}
}
