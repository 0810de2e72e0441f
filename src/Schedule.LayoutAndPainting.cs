using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The Schedule's layout of each view, its painting, its mouse and key handling and its in-place editing.
	/// </summary>
	public partial class Schedule
	{
		#region Layout

		/// <summary>
		/// Lays out the current view: the day columns and their appointments, the week's cells or the month's cells.
		/// </summary>
		private void LayoutView(Graphics graphics)
		{
			if (this.effectiveView == ScheduleView.DayView)
			{
				this.LayoutDayView();
			}
			else if (this.effectiveView == ScheduleView.WeekView)
			{
				this.SelectFirstOwner();
				this.DrawSchedule(graphics);
				this.m_ownerHeaderBounds = Rectangle.Empty;
				if (this.GroupAppointments && this.m_showColumnHeaders)
				{
					this.m_ownerHeaderBounds = new Rectangle(base.ClientRectangle.Left, base.ClientRectangle.Top, base.ClientRectangle.Width, this.rowHeight);
				}
			}
			else
			{
				this.SelectFirstOwner();
				this.LayoutMonth(graphics);
			}
			this.UpdateItemFormats();
			this.layoutPending = false;
		}

		/// <summary>
		/// Week and month view show one owner at a time when grouping: the first visible one until another is picked.
		/// </summary>
		private void SelectFirstOwner()
		{
			if (this.GroupAppointments && this.custom_owner == null && this.visibleOwners.Count > 0)
			{
				this.custom_owner = (ScheduleAppointmentOwner)this.visibleOwners[0];
				this.needsRelayout = true;
			}
		}

		/// <summary>
		/// Lays out the day view's columns and appointments; again when the layout showed or hid a scroll bar, as the room beside the bars changed.
		/// </summary>
		private void LayoutDayView()
		{
			Size room = base.ClientRectangle.Size;
			int rows = (int)this.interval * 24;
			if (this.dayViewScroll == null)
			{
				this.dayViewScroll = new DayViewScroll((int)this.workStartTime.TotalMinutes / this.minuteInterval);
			}
			if (this.pendingFirstRow >= 0)
			{
				this.dayViewScroll.SetPosition(this.pendingFirstRow);
				this.pendingFirstRow = -1;
			}
			if (this.needsRelayout)
			{
				this.topAreaHeight = 0;
				this.UpdateRowHeight();
			}
			this.m_timeColumnWidth = TextRenderer.MeasureText("00", this.time_font).Width + TextRenderer.MeasureText("00", this.DayFont).Width + 8;
			this.columnsLeft = this.m_timeColumnWidth;
			this.m_ownerHeaderBounds = Rectangle.Empty;
			if (!this.GroupAppointments && this.owners.Count > 0)
			{
				this.m_ownerHeaderBounds = new Rectangle(0, this.rowHeight + 2, this.columnsLeft - 2, this.rowHeight);
			}
			this.CalculateColumns();
			this.UpdateAllDayArea();
			if (this.LayoutAllDayAppointments())
			{
				this.CalculateColumns();
				this.UpdateAllDayArea();
			}
			int visibleRows = Math.Max(1, (this.GetClientBottom() - this.topAreaHeight) / this.rowHeight);
			this.dayViewScroll.SetPosition(Math.Max(0, Math.Min(this.dayViewScroll.GetPosition(), rows - visibleRows)));
			this.LayoutDayAppointments();
			if (base.ClientRectangle.Size != room)
			{
				this.LayoutDayView();
			}
		}

		/// <summary>
		/// Builds the day view's columns: one per date, or one per date and visible owner when grouping, each with its hour ranges and the date's style.
		/// </summary>
		private void CalculateColumns()
		{
			if (this.effectiveView != ScheduleView.DayView)
			{
				return;
			}
			int perDate = this.GroupAppointments && this.visibleOwners.Count > 0 ? this.visibleOwners.Count : 1;
			int total = this.dates.Count * perDate;
			int shown = this.dayColumns > 0 && this.dayColumns < total ? this.dayColumns : total;
			int width = Math.Max(10, (this.GetClientRight() - this.columnsLeft) / Math.Max(1, shown));
			this.firstVisibleColumn = Math.Max(0, Math.Min(this.firstVisibleColumn, total - shown));
			int top = this.topAreaHeight;
			this.columns.Clear();
			this.m_calendarHeaders = new ScheduleColumnHeadersCollection();
			int index = 0;
			foreach (DateTime date in this.dates)
			{
				for (int ownerIndex = 0; ownerIndex < perDate; ownerIndex++)
				{
					int left = this.columnsLeft + (index - this.firstVisibleColumn) * width;
					ScheduleColumn column = new ScheduleColumn(date, new Rectangle(left + 5, top, width - 5, this.GetClientBottom() - top));
					if (this.GroupAppointments && this.visibleOwners.Count > 0)
					{
						column.Owner = (ScheduleAppointmentOwner)this.visibleOwners[ownerIndex];
					}
					column.DayViewHourRanges = this.FindHourRanges(date, column.Owner);
					ScheduleColumn record = this.FindDateColumn(date, 0, this.m_dateColumns.Count - 1);
					if (record != null)
					{
						column.Style = record.Style;
					}
					column.ShowFooter = date >= this.minDate && date <= this.maxDate;
					this.columns.Add(column);
					if (ownerIndex == 0)
					{
						ScheduleHeaderCell cell = new ScheduleHeaderCell(new Rectangle(left, 0, width * perDate, this.rowHeight), this.GetDateText(date, width * perDate));
						cell.Date = date;
						this.m_calendarHeaders.Add(cell);
					}
					index++;
				}
			}
			this.m_dayColumnsTop = 0;
			if (this.allDayPanel != null)
			{
				this.allDayPanel.ColumnWidth = width;
				this.allDayPanel.columns = new ArrayList(this.columns);
			}
		}

		/// <summary>
		/// The text of a day header: the custom format when set, else the long date, or the short date when the long one does not fit.
		/// </summary>
		private string GetDateText(DateTime date, int width)
		{
			if (this.customDateFormat != "")
			{
				return date.ToString(this.customDateFormat, Application.CurrentCulture);
			}
			string text = date.ToLongDateString();
			if (TextRenderer.MeasureText(text, this.DayFont).Width >= width)
			{
				text = date.ToShortDateString();
			}
			return text;
		}

		private void SetAllDayItemBounds(AppointmentItem item, int width, bool startsHere, bool endsHere, int left)
		{
			int top = this.rowHeight * (this.GroupAppointments && this.m_showColumnHeaders ? 2 : 1) + 2;
			top = this.FindFreeAllDayTop(left + 5, top);
			item.Bounds = new Rectangle(left + 2, top, width - 4, this.rowHeight);
			item.TopVisible = startsHere;
			item.BottomVisible = endsHere;
			item.IsLaidOut = true;
			item.UpdateLayout();
		}

		private void LayoutMonth(Graphics graphics)
		{
			this.CalculateDateRange();
			if (this.dates.Count == 0)
			{
				return;
			}
			base.SetScrollRange(0, 104, 1, this.scrollWeekOrigin);
			base.ShowScrollBar(true);
			Rectangle client = base.ClientRectangle;
			int top = client.Top;
			this.m_ownerHeaderBounds = Rectangle.Empty;
			if (this.GroupAppointments && this.m_showColumnHeaders)
			{
				this.m_ownerHeaderBounds = new Rectangle(client.Left, top, client.Width, this.rowHeight);
				top += this.rowHeight;
			}
			int cellWidth = client.Width / 7;
			this.m_calendarHeaders = new ScheduleColumnHeadersCollection();
			for (int day = 0; day < 7; day++)
			{
				ScheduleHeaderCell cell = new ScheduleHeaderCell(new Rectangle(client.Left + day * cellWidth, top, cellWidth, this.rowHeight), "");
				cell.Date = this.dates[day];
				this.m_calendarHeaders.Add(cell);
			}
			this.SetDayNameHeaders(graphics);
			top += this.rowHeight;
			int cellHeight = (client.Bottom - top) / (this.dates.Count / 7);
			this.columns.Clear();
			for (int index = 0; index < this.dates.Count; index++)
			{
				DateTime date = this.dates[index];
				Rectangle bounds = new Rectangle(client.Left + index % 7 * cellWidth, top + index / 7 * cellHeight, cellWidth, cellHeight);
				ScheduleColumn cell = this.FindDateColumn(date, 0, this.m_dateColumns.Count - 1);
				if (cell == null)
				{
					cell = new ScheduleColumn(date, bounds);
				}
				cell.Bounds = bounds;
				cell.ShowFooter = date >= this.minDate && date <= this.maxDate;
				if (this.GroupAppointments)
				{
					cell.Owner = this.CurrentOwner;
				}
				this.columns.Add(cell);
			}
			this.LayoutMonthAppointments();
		}

		private void LayoutAppointments()
		{
			this.LayoutCellAppointments(false);
		}

		private void LayoutMonthAppointments()
		{
			this.LayoutCellAppointments(true);
		}

		/// <summary>
		/// Lists each cell's appointments in start order, one line each. In month view an appointment of more than
		/// one day is drawn once across the days it covers in each week. A cell whose appointments do not fit gets the
		/// hidden-appointments label.
		/// </summary>
		private void LayoutCellAppointments(bool banners)
		{
			foreach (AppointmentItem item in this.appointmentItems)
			{
				item.Bounds = Rectangle.Empty;
				item.ResetLayout();
			}
			foreach (AppointmentItem item in this.allDayItems)
			{
				item.Bounds = Rectangle.Empty;
				item.ResetLayout();
			}
			this.AppointmentItemIndex = 0;
			this.banner_item_index = 0;
			this.RebuildAppointmentBuckets();
			this.needsRelayout = false;
			Font font = this.GetCalendarFont(null);
			foreach (ScheduleColumn cell in this.columns)
			{
				cell.SetHasMore(false);
			}
			for (int index = 0; index < this.columns.Count; index++)
			{
				ScheduleColumn cell = this.columns.GetAt(index);
				int top = cell.Bounds.Top + this.rowHeight + 2;
				this.dayAppointments = this.GetCellAppointments(cell);
				this.SortAppointments();
				foreach (ScheduleAppointment appointment in this.dayAppointments)
				{
					bool multiDay = appointment.displayEnd.Date > appointment.StartTime.Date;
					if (banners && multiDay)
					{
						if (appointment.StartTime.Date == cell.GetDate() || index % 7 == 0)
						{
							this.PlaceBanner(appointment, index, top);
						}
						continue;
					}
					int y = banners ? this.FindFreeAllDayTop(cell.Bounds.X + 5, top) : top;
					AppointmentItem item = this.GetMonthViewItem(cell.Bounds.X, y, cell, appointment, font, true);
					if (item != null)
					{
						item.Bounds = new Rectangle(cell.Bounds.X + 2, item.Bounds.Y, cell.Bounds.Width - 4, this.rowHeight);
						item.Date = cell.GetDate();
					}
				}
			}
			this.ShowHiddenAllDayButtons();
			this.PositionHiddenButtons();
		}

		private ArrayList GetCellAppointments(ScheduleColumn cell)
		{
			if (this.CurrentOwner == null)
			{
				return this.appointmentBuckets.Find(cell.GetDate()).GetAppointments();
			}
			return this.appointmentBuckets.Find(cell.GetDate(), this.CurrentOwner).GetAppointments();
		}

		/// <summary>
		/// Places one banner for the days an appointment covers from the cell at first to the end of its week row.
		/// </summary>
		private void PlaceBanner(ScheduleAppointment appointment, int first, int top)
		{
			int last = first;
			while (last % 7 != 6 && last + 1 < this.columns.Count && this.columns.GetAt(last + 1).GetDate() <= appointment.displayEnd.Date)
			{
				last++;
			}
			int y = top;
			for (int previous = -1; previous != y; )
			{
				previous = y;
				for (int index = first; index <= last; index++)
				{
					y = Math.Max(y, this.FindFreeAllDayTop(this.columns.GetAt(index).Bounds.X + 5, y));
				}
			}
			ScheduleColumn firstCell = this.columns.GetAt(first);
			if (y + this.rowHeight > firstCell.Bounds.Bottom - 1)
			{
				for (int index = first; index <= last; index++)
				{
					this.columns.GetAt(index).SetHasMore(true);
				}
				return;
			}
			AppointmentItem item = this.GetBannerItem(appointment);
			item.Font = this.MonthFont;
			item.SetView(ScheduleView.MonthView);
			item.Date = firstCell.GetDate();
			item.Bounds = new Rectangle(firstCell.Bounds.X + 2, y, this.columns.GetAt(last).Bounds.Right - firstCell.Bounds.X - 4, this.rowHeight);
			item.TopVisible = appointment.StartTime.Date == firstCell.GetDate();
			item.BottomVisible = appointment.displayEnd.Date == this.columns.GetAt(last).GetDate();
		}

		/// <summary>
		/// Gives each shown item the colours of the format conditions its appointment meets, and the shown view's font in their style.
		/// </summary>
		private void UpdateItemFormats()
		{
			foreach (ArrayList items in new ArrayList[] { this.appointmentItems, this.allDayItems })
			{
				foreach (AppointmentItem item in items)
				{
					if (!item.IsInUse())
					{
						continue;
					}
					ScheduleFormatStyle style = this.formatConditions.GetStyle(item.GetAppointment());
					if (style != null)
					{
						item.BackColor = style.BackColor;
						item.ForeColor = style.ForeColor;
						this.ApplyFormat(style);
						item.Font = this.effectiveView == ScheduleView.DayView ? this.scheduleFont : style.GetFont(item.Font);
						style.DisposeBrushes();
					}
				}
			}
			// The all-day panel may have painted during the layout, before these formats.
			this.RedrawTopArea(null);
		}

		#endregion

		#region Painting

		/// <summary>
		/// Lays the view out when it is stale, then paints the background, the view and its appointments.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (base.IsRedrawSuspended)
			{
				return;
			}
			Graphics graphics = e.Graphics;
			if (this.layoutPending || this.needsRelayout)
			{
				this.LayoutView(graphics);
			}
			this.DrawBackground(graphics, base.ClientRectangle, base.ClientRectangle, this.BackgroundImage, e.ClipRectangle);
			if (this.effectiveView == ScheduleView.DayView)
			{
				this.PaintDayRows(graphics);
			}
			else
			{
				this.PaintCells(graphics);
				this.PaintItems(graphics, this.allDayItems);
			}
			this.PaintItems(graphics, this.appointmentItems);
			base.OnPaint(e);
		}

		/// <summary>
		/// The background image is drawn by OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Lays the view out again for the new size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.topAreaHeight = 0;
			this.UpdateRowHeight();
			this.InvalidateLayout();
		}

		private bool IsSelectionShown()
		{
			return this.ContainsFocus || this.m_hideSelection == HideSelection.HighlightInactive;
		}

		private Color GetSelectionColor()
		{
			return this.ContainsFocus ? SystemColors.Highlight : SystemColors.ControlLight;
		}

		/// <summary>
		/// Paints the time ruler and, in each day column, the rows: working hours apart from the others, the date's
		/// style, alternating hours, the selection and the grid lines.
		/// </summary>
		private void PaintDayRows(Graphics graphics)
		{
			if (this.dayViewScroll == null)
			{
				return;
			}
			Rectangle client = base.ClientRectangle;
			int top = this.topAreaHeight;
			int firstRow = this.dayViewScroll.GetPosition();
			int lastRow = Math.Min((int)this.interval * 24, firstRow + (client.Bottom - top) / this.rowHeight + 1);
			using (Brush ruler = new SolidBrush(SystemColors.Control))
			using (Brush text = new SolidBrush(this.ForeColor))
			using (Pen grid = new Pen(this.GridLineColor))
			using (Pen light = new Pen(ControlPaint.Light(this.GridLineColor, 1.5f)))
			{
				graphics.FillRectangle(ruler, client.Left, top, this.columnsLeft, client.Bottom - top);
				for (int row = firstRow; row < lastRow; row++)
				{
					int y = top + (row - firstRow) * this.rowHeight;
					TimeSpan time = TimeSpan.FromMinutes(row * this.minuteInterval);
					if (time.Minutes == 0)
					{
						graphics.DrawLine(grid, client.Left + 4, y, this.columnsLeft - 1, y);
						string hour = time.Hours.ToString();
						Size hourSize = TextRenderer.MeasureText(hour, this.time_font);
						Size minuteSize = TextRenderer.MeasureText("00", this.DayFont);
						TextRenderer.DrawText(graphics, hour, this.time_font, new Point(this.columnsLeft - minuteSize.Width - hourSize.Width - 2, y), this.ForeColor);
						TextRenderer.DrawText(graphics, "00", this.DayFont, new Point(this.columnsLeft - minuteSize.Width - 2, y), this.ForeColor);
					}
					else if (this.showMinutesInTimeNavigator)
					{
						string minutes = time.Minutes.ToString("00");
						Size size = TextRenderer.MeasureText(minutes, this.DayFont);
						TextRenderer.DrawText(graphics, minutes, this.DayFont, new Point(this.columnsLeft - size.Width - 2, y), this.ForeColor);
					}
				}
				foreach (ScheduleColumn column in this.columns)
				{
					int left = column.Bounds.Left - 5;
					if (left < this.columnsLeft - 1 || left >= client.Right)
					{
						continue;
					}
					for (int row = firstRow; row < lastRow; row++)
					{
						int y = top + (row - firstRow) * this.rowHeight;
						DateTime start = column.GetDate().AddMinutes(row * this.minuteInterval);
						Color color = this.GetRowColor(column, start.TimeOfDay);
						if (this.IsSelectionShown() && start >= this.m_selectedDateRange.Start && start < this.m_selectedDateRange.End && (!this.GroupAppointments || column.GetOwner() == this.CurrentOwner || this.CurrentOwner == null))
						{
							color = this.GetSelectionColor();
						}
						using (Brush brush = new SolidBrush(color))
						{
							graphics.FillRectangle(brush, left, y, column.Bounds.Width + 5, this.rowHeight);
						}
						graphics.DrawLine(start.Minute == 0 ? grid : light, left, y, left + column.Bounds.Width + 5, y);
					}
					graphics.DrawLine(grid, left, top, left, client.Bottom);
				}
			}
		}

		/// <summary>
		/// The colour of a day-view row: the date's style, else the back colour in working hours (the column's hour
		/// ranges when it has any, else WorkStartTime to WorkEndTime on the WorkWeek days) and a darker one outside
		/// them; alternate hours are shaded as HourEvenOdd says.
		/// </summary>
		private Color GetRowColor(ScheduleColumn column, TimeSpan time)
		{
			if (column.Style != null && !column.Style.BackColor.IsEmpty)
			{
				return column.Style.BackColor;
			}
			bool working;
			if (column.DayViewHourRanges != null && column.DayViewHourRanges.Count > 0)
			{
				working = column.DayViewHourRanges.Contains(time);
			}
			else
			{
				working = (this.ToScheduleDayOfWeek(column.GetDate().DayOfWeek) & this.workWeekDays) != 0 && time >= this.workStartTime && time < this.workEndTime;
			}
			Color color = working ? this.BackColor : ControlPaint.LightLight(SystemColors.ControlDark);
			if ((this.hourEvenOdd == HourEvenOdd.Even && time.Hours % 2 == 0) || (this.hourEvenOdd == HourEvenOdd.Odd && time.Hours % 2 == 1))
			{
				color = Color.FromArgb(color.R * 15 / 16, color.G * 15 / 16, color.B * 15 / 16);
			}
			return color;
		}

		/// <summary>
		/// Paints the week or month view: the owner header, the month's day names, and each day's cell with its
		/// date's colour, the selection, its header and its border.
		/// </summary>
		private void PaintCells(Graphics graphics)
		{
			StringFormat format = new StringFormat();
			format.Alignment = this.effectiveView == ScheduleView.MonthView ? StringAlignment.Far : StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			using (Pen grid = new Pen(this.GridLineColor))
			using (Brush control = new SolidBrush(SystemColors.Control))
			{
				this.DrawOwnerHeader(graphics);
				foreach (ScheduleColumn cell in this.columns)
				{
					Color back = cell.Style != null && !cell.Style.BackColor.IsEmpty ? cell.Style.BackColor : Color.Empty;
					if (this.IsSelectionShown() && cell.GetDate() >= this.m_selectedDateRange.Start.Date && cell.GetDate() < this.m_selectedDateRange.End)
					{
						back = ControlPaint.LightLight(this.GetSelectionColor());
					}
					if (!back.IsEmpty)
					{
						using (Brush brush = new SolidBrush(back))
						{
							graphics.FillRectangle(brush, cell.Bounds);
						}
					}
					Rectangle header = new Rectangle(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width, this.rowHeight);
					if (this.effectiveView == ScheduleView.MonthView)
					{
						string text = cell.GetDate().Day == 1 || cell == this.columns.GetAt(0) ? cell.GetDate().ToString("MMM d") : cell.GetDate().Day.ToString();
						this.DrawHeader(graphics, header, cell, text, format);
					}
					// The week layout pads the last column and row a pixel past the client edge; the border keeps inside it.
					Rectangle border = Rectangle.Intersect(cell.Bounds, base.ClientRectangle);
					graphics.DrawRectangle(grid, border.X, border.Y, border.Width - 1, border.Height - 1);
				}
				foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
				{
					if (this.effectiveView == ScheduleView.MonthView)
					{
						graphics.FillRectangle(control, cell.Bounds);
						TextRenderer.DrawText(graphics, cell.Text, this.MonthFont, cell.Bounds, this.ForeColor);
						graphics.DrawRectangle(grid, cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width - 1, cell.Bounds.Height - 1);
						continue;
					}
					ScheduleColumn column = this.FindColumn(cell.Date);
					if (column != null)
					{
						this.DrawHeader(graphics, cell.Bounds, column, cell.Text, format);
					}
					if (this.headerAppearance == Appearance.PopUp && cell == this.hotHeader)
					{
						ControlPaint.DrawBorder3D(graphics, cell.Bounds, Border3DStyle.Raised);
					}
					graphics.DrawLine(grid, cell.Bounds.Left, cell.Bounds.Bottom - 1, cell.Bounds.Right, cell.Bounds.Bottom - 1);
				}
			}
			format.Dispose();
		}

		/// <summary>
		/// Paints the owner header: the current owner's value and the mark of its drop-down.
		/// </summary>
		private void DrawOwnerHeader(Graphics graphics)
		{
			if (this.m_ownerHeaderBounds.IsEmpty)
			{
				return;
			}
			using (Brush control = new SolidBrush(SystemColors.Control))
			{
				graphics.FillRectangle(control, this.m_ownerHeaderBounds);
			}
			ControlPaint.DrawBorder3D(graphics, this.m_ownerHeaderBounds, Border3DStyle.RaisedInner);
			string owner = this.CurrentOwner == null || this.CurrentOwner.Value == null ? "" : this.CurrentOwner.Value.ToString();
			TextRenderer.DrawText(graphics, owner + " \u25BE", this.Font, this.m_ownerHeaderBounds, this.ForeColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
		}

		/// <summary>
		/// Opens the owner drop-down when a point of the day view's top area is on the owner header.
		/// </summary>
		internal bool ClickOwnerHeader(Point point)
		{
			if (!this.m_ownerHeaderBounds.Contains(point))
			{
				return false;
			}
			this.OnOwnerHeaderClick();
			return true;
		}

		/// <summary>
		/// Paints the day view's top area: the date headers, the owner headers when grouping, and the all-day appointments.
		/// </summary>
		internal void PaintAllDayPanel(Graphics graphics)
		{
			Rectangle area = this.allDayPanel.ClientRectangle;
			using (Brush control = new SolidBrush(SystemColors.Control))
			using (Brush back = new SolidBrush(ControlPaint.LightLight(SystemColors.ControlDark)))
			using (Pen grid = new Pen(this.GridLineColor))
			{
				graphics.FillRectangle(control, area);
				int headerRows = this.GroupAppointments && this.m_showColumnHeaders ? 2 : 1;
				graphics.FillRectangle(back, this.columnsLeft, this.rowHeight * headerRows, area.Width - this.columnsLeft, area.Height - this.rowHeight * headerRows);
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				format.FormatFlags = StringFormatFlags.NoWrap;
				Rectangle columnsArea = Rectangle.FromLTRB(this.columnsLeft, 0, area.Right, area.Bottom);
				foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
				{
					Rectangle bounds = Rectangle.Intersect(cell.Bounds, columnsArea);
					if (bounds.Width <= 0)
					{
						continue;
					}
					ScheduleColumn column = this.FindColumn(cell.Date);
					if (column.Style != null && !column.Style.BackColor.IsEmpty)
					{
						using (Brush brush = new SolidBrush(column.Style.BackColor))
						{
							graphics.FillRectangle(brush, bounds);
						}
					}
					this.DrawHeader(graphics, bounds, column, cell.Text, format);
					ControlPaint.DrawBorder3D(graphics, bounds, this.headerAppearance == Appearance.PopUp && cell == this.hotHeader ? Border3DStyle.Raised : Border3DStyle.Etched, Border3DSide.Left | Border3DSide.Bottom);
				}
				if (headerRows == 2)
				{
					foreach (ScheduleColumn column in this.columns)
					{
						Rectangle bounds = Rectangle.Intersect(new Rectangle(column.Bounds.X - 5, this.rowHeight, column.Bounds.Width + 5, this.rowHeight), columnsArea);
						if (bounds.Width <= 0)
						{
							continue;
						}
						string text = column.GetOwner() == null || column.GetOwner().Value == null ? "" : column.GetOwner().Value.ToString();
						TextRenderer.DrawText(graphics, text, this.DayFont, bounds, this.ForeColor);
						graphics.DrawRectangle(grid, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					}
				}
				graphics.DrawLine(grid, area.Left, area.Bottom - 1, area.Right, area.Bottom - 1);
				format.Dispose();
			}
			this.DrawOwnerHeader(graphics);
			this.PaintItems(graphics, this.allDayItems);
		}

		private void PaintItems(Graphics graphics, ArrayList items)
		{
			foreach (AppointmentItem item in items)
			{
				if (item.IsInUse() && item.Bounds.Width > 0)
				{
					this.DrawAppointmentItem(graphics, item);
				}
			}
		}

		/// <summary>
		/// Makes a colour translucent when its alpha mode, or DefaultAlphaMode when that mode is empty, is Transparent.
		/// </summary>
		internal Color ApplyAlpha(Color color, AlphaMode mode)
		{
			if (mode == AlphaMode.Empty)
			{
				mode = this.defaultAlphaMode;
			}
			return mode == AlphaMode.Transparent ? Color.FromArgb(this.defaultAlpha, color) : color;
		}

		/// <summary>
		/// Paints an appointment's item: its colours (translucent as the default alpha modes say), its border,
		/// thicker when selected, and its text, with the times when it is cut off and ShowTimeHintOnAppointments is
		/// set, or before the text in week and month cells.
		/// </summary>
		private void DrawAppointmentItem(Graphics graphics, AppointmentItem item)
		{
			ScheduleAppointment appointment = item.GetAppointment();
			Rectangle bounds = item.Bounds;
			Color back = this.ApplyAlpha(item.BackColor.IsEmpty ? SystemColors.Window : item.BackColor, this.defaultBackColorAlphaMode);
			Color fore = this.ApplyAlpha(item.ForeColor.IsEmpty ? this.ForeColor : item.ForeColor, this.defaultForeColorAlphaMode);
			using (Brush brush = new SolidBrush(back))
			{
				graphics.FillRectangle(brush, bounds);
			}
			using (Pen pen = new Pen(item.IsFocused ? SystemColors.Highlight : SystemColors.ControlDarkDark, item.IsFocused ? 2 : 1))
			{
				graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
			string text = appointment.Text;
			Rectangle textBounds = Rectangle.Inflate(bounds, -3, -1);
			bool dayItem = this.effectiveView == ScheduleView.DayView && !item.IsBanner;
			if (dayItem)
			{
				using (Brush bar = new SolidBrush(SystemColors.Highlight))
				{
					graphics.FillRectangle(bar, bounds.X + 1, bounds.Y + 1, 5, bounds.Height - 2);
				}
				textBounds = new Rectangle(bounds.X + 8, bounds.Y + 1, bounds.Width - 10, bounds.Height - 2);
				if (this.showTimeHintOnAppointments && (!item.TopVisible || !item.BottomVisible))
				{
					text = appointment.StartTime.ToShortTimeString() + "-" + appointment.EndTime.ToShortTimeString() + " " + text;
				}
			}
			else if (item.ShowTimes && !item.IsMultiDay)
			{
				text = appointment.StartTime.ToShortTimeString() + " " + text;
			}
			StringFormat format = new StringFormat();
			if (!dayItem)
			{
				format.FormatFlags = StringFormatFlags.NoWrap;
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = item.IsBanner ? StringAlignment.Center : StringAlignment.Near;
			}
			format.Trimming = StringTrimming.EllipsisCharacter;
			using (Brush brush = new SolidBrush(fore))
			{
				graphics.DrawString(text, item.Font != null ? item.Font : this.DayFont, brush, textBounds, format);
			}
			format.Dispose();
		}

		#endregion

		#region Mouse and keys

		/// <summary>
		/// A press on an appointment selects it (Ctrl adds to the selection when MultiSelect; a press on a selected one
		/// keeps the selection, so that a drag moves them all) and arms a drag, or a resize on its edges.
		/// </summary>
		internal void OnItemMouseDown(AppointmentItem item, MouseEventArgs e)
		{
			ScheduleAppointment appointment = item.GetAppointment();
			if (this.m_textBoxEdit != null && this.m_appointmentBeingEdited != appointment)
			{
				this.EndEditAppointment();
			}
			if (Control.ModifierKeys == Keys.Control && this.m_multiSelect)
			{
				appointment.Selected = !appointment.Selected;
			}
			else if (!appointment.Selected)
			{
				this.SelectAlone(appointment);
			}
			item.MouseDown = true;
			this.m_dragStartPoint = Cursor.Position;
			this.m_mouseDownPoint = e.Location;
			this.dragType = item.HitTest(e.Location);
			this.m_canDrag = !this.m_readOnly && (this.m_allowAppointmentDrag & (this.dragType == DragType.Move ? AllowAppointmentDrag.Move : AllowAppointmentDrag.Resize)) != 0;
			this.UpdateItemStates();
		}

		/// <summary>
		/// Moving past the drag size with the button held starts dragging the appointment; otherwise the cursor shows
		/// whether a press would resize it.
		/// </summary>
		internal void OnItemMouseMove(AppointmentItem item, MouseEventArgs e)
		{
			if (item.MouseDown && e.Button == MouseButtons.Left)
			{
				if (this.m_canDrag && this.IsOutsideDragRectangle(Cursor.Position.X, Cursor.Position.Y))
				{
					item.MouseDown = false;
					this.BeginAppointmentDrag(item);
				}
				return;
			}
			DragType edge = item.HitTest(e.Location);
			if (edge == DragType.Move || this.m_readOnly || (this.m_allowAppointmentDrag & AllowAppointmentDrag.Resize) == 0)
			{
				this.SetCursor(null);
			}
			else
			{
				this.SetCursor(this.effectiveView == ScheduleView.DayView && !item.IsBanner ? Cursors.SizeNS : Cursors.SizeWE);
			}
		}

		/// <summary>
		/// Selects an appointment and deselects the others.
		/// </summary>
		private void SelectAlone(ScheduleAppointment appointment)
		{
			foreach (ScheduleAppointment selected in this.selectedAppointments.ToArray())
			{
				if (selected != appointment)
				{
					selected.Selected = false;
				}
			}
			appointment.Selected = true;
		}

		private void UpdateItemStates()
		{
			foreach (ArrayList items in new ArrayList[] { this.appointmentItems, this.allDayItems })
			{
				foreach (AppointmentItem item in items)
				{
					item.SetState(item.GetAppointment() != null && item.GetAppointment().Selected ? AppointmentState.Focus : AppointmentState.Normal);
				}
			}
			base.Invalidate(true);
		}

		/// <summary>
		/// Runs the drag of an appointment; the drop ends it in OnDragDrop, or here at the pointer when DoDragDrop
		/// returns first, as Mono's late drop does.
		/// </summary>
		private void BeginAppointmentDrag(AppointmentItem item)
		{
			this.StartAppointmentDrag(item);
			bool allowDrop = this.AllowDrop;
			this.AllowDrop = true;
			try
			{
				DragDropEffects effect = base.DoDragDrop(this.dragAppointment, this.dragCopyAllowed ? DragDropEffects.Move | DragDropEffects.Copy : DragDropEffects.Move);
				if (this.m_dragging && this.dragType != DragType.Move)
				{
					this.DropAppointment(base.PointToClient(Cursor.Position), DragDropEffects.None);
				}
				else if (this.m_dragging && (effect == DragDropEffects.Move || effect == DragDropEffects.Copy))
				{
					this.DropAppointment(base.PointToClient(Cursor.Position), effect);
				}
			}
			finally
			{
				this.AllowDrop = allowDrop;
				this.EndDragState();
			}
		}

		/// <summary>
		/// Records the dragged appointment, where it began and the copies a copying drop would add.
		/// </summary>
		internal void StartAppointmentDrag(AppointmentItem item)
		{
			this.dragAppointment = item.GetAppointment();
			this.dragStartTime = this.dragAppointment.StartTime;
			this.dragEndTime = this.dragAppointment.EndTime;
			this.dragDisplayEnd = this.dragAppointment.DisplayEnd;
			this.dragOwner = this.GroupAppointments ? this.FindVisibleOwner(this.dragAppointment.Owner) : null;
			this.dropAsCopy = false;
			this.dragCopyAllowed = (this.m_allowAppointmentDrag & AllowAppointmentDrag.Copy) != 0;
			this.draggedAppointments.Clear();
			if (this.dragCopyAllowed)
			{
				foreach (ScheduleAppointment selected in this.selectedAppointments)
				{
					ScheduleAppointment copy = new ScheduleAppointment(selected.StartTime, selected.EndTime, selected.Text);
					copy.Owner = selected.Owner;
					copy.parentSchedule = this;
					this.draggedAppointments.Add(copy);
				}
			}
			this.m_dragging = true;
			this.dragGrabTime = this.GetDropTime(this.m_mouseDownPoint);
		}

		private void EndDragState()
		{
			this.m_dragging = false;
			this.draggedAppointments.Clear();
			this.dragAppointment = null;
		}

		/// <summary>
		/// The time at a point: the row's time in day view, the cell's date at the dragged appointment's time of day otherwise.
		/// </summary>
		private DateTime GetDropTime(Point point)
		{
			if (this.effectiveView == ScheduleView.DayView)
			{
				return this.CalculateTime(point);
			}
			DateTime date = this.GetDateAt(point.X, point.Y);
			return date == DateTime.MinValue ? date : date.Add(this.dragStartTime.TimeOfDay);
		}

		/// <summary>
		/// Ends a drag: a day-column resize sets the new column width; an appointment drop moves the selected
		/// appointments by the same offset, or resizes the dragged one, and EndAppointmentDrag raises the events.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			Point point = base.PointToClient(new Point(e.X, e.Y));
			if (!this.m_dragging && e.Data.GetDataPresent(typeof(int)))
			{
				ScheduleColumn grabbed = this.GetColumnAt(base.PointToClient(new Point(this.m_dragStartPoint.X + 5, this.m_dragStartPoint.Y)));
				int count = grabbed == null ? 0 : grabbed.GetIndex() - this.firstVisibleColumn;
				this.m_dayColumnWidth = count > 0 ? Math.Max(20, (point.X - this.columnsLeft) / count) : -1;
				return;
			}
			if (this.m_dragging && this.dragAppointment != null)
			{
				this.DropAppointment(point, e.Effect);
			}
		}

		/// <summary>
		/// Drops the dragged appointment at a point: a move shifts the selected appointments by the same offset and,
		/// when grouping, gives them the owner of the column under the point; a resize changes the dragged one's start
		/// or end. EndAppointmentDrag then puts them back and makes the change again with the events. A resize has no
		/// drop effect, so it ends here when DoDragDrop returns, as does a move whose drop has not come yet.
		/// </summary>
		internal void DropAppointment(Point point, DragDropEffects effect)
		{
			DateTime time = this.GetDropTime(point);
			if (time == DateTime.MinValue)
			{
				return;
			}
			if (this.dragType == DragType.Move)
			{
				TimeSpan offset = time.Subtract(this.dragGrabTime);
				ScheduleColumn column = this.GetColumnAt(point);
				foreach (ScheduleAppointment appointment in this.selectedAppointments)
				{
					appointment.SilentStartTime = appointment.StartTime.Add(offset);
					appointment.SilentEndTime = appointment.EndTime.Add(offset);
					if (this.dragOwner != null && this.effectiveView == ScheduleView.DayView && column != null && column.GetOwner() != null)
					{
						appointment.SilentOwner = column.GetOwner().Value;
					}
				}
			}
			else if (this.dragType == DragType.ResizeLeft)
			{
				this.dragAppointment.SilentStartTime = time < this.dragEndTime ? time : this.dragEndTime;
			}
			else
			{
				DateTime end = this.effectiveView == ScheduleView.DayView ? time.AddMinutes(this.minuteInterval) : time.Date.Add(this.dragEndTime.TimeOfDay);
				this.dragAppointment.SilentEndTime = end > this.dragStartTime ? end : this.dragStartTime;
			}
			this.dropAsCopy = effect == DragDropEffects.Copy;
			this.EndAppointmentDrag();
			this.EndDragState();
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Moves each selected appointment by an offset through its public setters, with their events, and when
		/// grouping gives it the owner.
		/// </summary>
		private void MoveSelectedAppointments(TimeSpan offset, ScheduleAppointmentOwner owner)
		{
			foreach (ScheduleAppointment appointment in this.selectedAppointments.ToArray())
			{
				TimeSpan duration = appointment.Duration;
				appointment.StartTime = appointment.StartTime.Add(offset);
				appointment.EndTime = appointment.StartTime.Add(duration);
				if (this.GroupAppointments && owner != null && !owner.Matches(appointment.Owner))
				{
					appointment.Owner = owner.Value;
				}
			}
		}

		/// <summary>
		/// Releases the appointment items and forgets the press; a click without Ctrl on an appointment that did not drag
		/// selects it alone.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.m_mouseDown = false;
			this.m_mouseLeftDown = false;
			if (this.HoverDisplay != null)
			{
				if (this.HoverDisplay.MouseDown && !(Control.ModifierKeys == Keys.Control && this.m_multiSelect))
				{
					this.SelectAlone(this.HoverDisplay.GetAppointment());
					this.UpdateItemStates();
				}
				this.HoverDisplay.MouseDown = false;
			}
		}

		/// <summary>
		/// A double click on an appointment starts editing it.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (this.m_hoverAppointment != null)
			{
				this.StartEdit(this.m_hoverAppointment);
			}
		}

		/// <summary>
		/// Arrows move the selection (Shift extends it; in week view Left and Right go to the other column), PageUp and PageDown scroll a page, Home and End go to the
		/// first and last row or day, Tab selects the next appointment and Delete removes the selected ones.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || this.m_textBoxEdit != null)
			{
				return;
			}
			if (this.selectionFocus == DateTime.MinValue)
			{
				this.selectionAnchor = this.m_selectedDateRange.Start;
				this.selectionFocus = this.m_selectedDateRange.Start;
			}
			bool day = this.effectiveView == ScheduleView.DayView;
			bool week = this.effectiveView == ScheduleView.WeekView;
			TimeSpan unit = day ? TimeSpan.FromMinutes(this.minuteInterval) : TimeSpan.FromDays(1);
			TimeSpan offset = TimeSpan.Zero;
			switch (e.KeyCode)
			{
				case Keys.Up:
					offset = day || week ? -unit : TimeSpan.FromDays(-7);
					break;
				case Keys.Down:
					offset = day || week ? unit : TimeSpan.FromDays(7);
					break;
				case Keys.Left:
				case Keys.Right:
					offset = TimeSpan.FromDays(e.KeyCode == Keys.Left ? -1 : 1);
					ScheduleColumn column = this.FindColumn(this.selectionFocus.Date);
					if (week && column != null)
					{
						offset = this.GetAdjacentDate(e.KeyCode == Keys.Left, column).Subtract(this.selectionFocus.Date);
					}
					break;
				case Keys.PageUp:
				case Keys.PageDown:
					if (day)
					{
						ScrollState state = base.GetScrollState();
						state.SetValue(state.GetValue() + (e.KeyCode == Keys.PageUp ? -state.GetPageSize() : state.GetPageSize()));
					}
					else if (e.KeyCode == Keys.PageUp)
					{
						this.MovePrevious();
					}
					else
					{
						this.MoveNext();
					}
					e.Handled = true;
					return;
				case Keys.Home:
				case Keys.End:
					DateTime target = day ? this.selectionFocus.Date : this.dates[0];
					if (e.KeyCode == Keys.End)
					{
						target = day ? target.AddDays(1).Subtract(unit) : this.dates[this.dates.Count - 1];
					}
					this.selectionAnchor = target;
					this.selectionFocus = target;
					this.SetSelectedRange(target, target.Add(unit));
					if (day)
					{
						this.EnsureVisible(target);
					}
					this.Invalidate(true);
					e.Handled = true;
					return;
				case Keys.Delete:
					if (!this.m_readOnly)
					{
						foreach (ScheduleAppointment appointment in this.selectedAppointments.ToArray())
						{
							this.appointments.Remove(appointment);
						}
						e.Handled = true;
					}
					return;
				default:
					return;
			}
			e.Handled = true;
			if (!e.Shift)
			{
				this.MoveSelection(offset, e.KeyCode);
				return;
			}
			DateTime focus = this.selectionFocus.Add(offset);
			if (focus < this.minDate || focus.Date > this.maxDate)
			{
				return;
			}
			this.selectionFocus = focus;
			if (focus >= this.selectionAnchor)
			{
				this.SetSelectedRange(this.selectionAnchor, focus.Add(unit));
			}
			else
			{
				this.SetSelectedRange(focus, this.selectionAnchor.Add(unit));
			}
			if (day && !this.dates.Contains(focus.Date))
			{
				this.EnsureVisible(focus);
			}
			this.ScrollToSelection(e.KeyCode | Keys.Shift);
			this.Invalidate(true);
		}

		/// <summary>
		/// Tab and Shift+Tab select the next and previous appointment when AcceptsTab is set.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (this.acceptsTab && this.m_textBoxEdit == null && (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift)))
			{
				this.SelectNextAppointment(keyData != Keys.Tab);
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Selects the appointment after (or before) the selected one among those shown, in start order.
		/// </summary>
		private void SelectNextAppointment(bool backward)
		{
			ArrayList shown = new ArrayList();
			foreach (ScheduleAppointment appointment in this.filtered_apps)
			{
				if (appointment.StartTime.Date <= this.dates[this.dates.Count - 1] && appointment.displayEnd.Date >= this.dates[0])
				{
					shown.Add(appointment);
				}
			}
			if (shown.Count == 0)
			{
				return;
			}
			shown.Sort(new AppointmentComparer());
			int index = this.selectedAppointments.Count > 0 ? shown.IndexOf(this.selectedAppointments[this.selectedAppointments.Count - 1]) : -1;
			index = backward ? (index <= 0 ? shown.Count - 1 : index - 1) : (index + 1) % shown.Count;
			foreach (ScheduleAppointment selected in this.selectedAppointments.ToArray())
			{
				selected.Selected = false;
			}
			((ScheduleAppointment)shown[index]).Selected = true;
			this.UpdateItemStates();
		}

		/// <summary>
		/// Typing a letter or digit edits the selected appointment, or, with a time range selected and no appointment
		/// selected, adds an appointment for that range and edits it, starting with the typed character.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || this.m_textBoxEdit != null || this.m_readOnly || !this.m_allowEdit || !char.IsLetterOrDigit(e.KeyChar))
			{
				return;
			}
			ScheduleAppointment appointment;
			if (this.selectedAppointments.Count > 0)
			{
				appointment = (ScheduleAppointment)this.selectedAppointments[0];
			}
			else
			{
				appointment = new ScheduleAppointment(this.m_selectedDateRange.Start, this.m_selectedDateRange.End, "");
				if (this.GroupAppointments && this.CurrentOwner != null)
				{
					appointment.Owner = this.CurrentOwner.Value;
				}
				this.appointments.Add(appointment);
			}
			this.StartEdit(appointment);
			if (this.m_textBoxEdit != null)
			{
				TextBox box = this.m_textBoxEdit.TextBox;
				box.Text += e.KeyChar;
				box.SelectionStart = box.Text.Length;
				e.Handled = true;
			}
		}

		private void OnOwnerHeaderClick()
		{
			if (this.m_ownerDropDown == null)
			{
				this.m_ownerDropDown = new OwnerDropDown();
			}
			Rectangle bounds = new Rectangle(this.m_ownerHeaderBounds.Left, this.m_ownerHeaderBounds.Bottom, Math.Min(200, base.ClientRectangle.Width), this.owners.Count * this.rowHeight + this.m_borderWidth * 2);
			this.ShowOwnerDropDown(bounds, true);
		}

		#endregion

		#region Editing

		/// <summary>
		/// Accepts the open editor's text: false when a ValidatingAppointmentText handler refused it, and the editor stays open.
		/// </summary>
		private bool ValidateEdit()
		{
			if (this.m_textBoxEdit == null)
			{
				return true;
			}
			this.EndEditAppointment();
			return this.m_textBoxEdit == null;
		}

		/// <summary>
		/// Commits the editor's text to the appointment being edited, after ValidatingAppointmentText, and closes the editor.
		/// </summary>
		private void EndEditAppointment()
		{
			if (this.m_textBoxEdit == null || this.m_appointmentBeingEdited == null)
			{
				return;
			}
			string text = this.m_textBoxEdit.TextBox.Text;
			ValidatingAppointmentTextEventArgs args = new ValidatingAppointmentTextEventArgs(this.m_appointmentBeingEdited, text);
			if (this.ValidatingAppointmentText != null)
			{
				this.ValidatingAppointmentText(this, args);
			}
			if (args.Cancel)
			{
				return;
			}
			ScheduleAppointment appointment = this.m_appointmentBeingEdited;
			this.CancelEdit(this.m_textBoxEdit.TextBox);
			if (appointment.Text != text)
			{
				appointment.Text = text;
			}
		}

		/// <summary>
		/// Closes the editor without changing the appointment.
		/// </summary>
		private void CancelEdit(TextBox textBox)
		{
			if (this.m_textBoxEdit != null)
			{
				this.m_textBoxEdit.Close();
				this.m_textBoxEdit = null;
			}
			this.m_appointmentBeingEdited = null;
		}

		/// <summary>
		/// Opens the text editor over an appointment's item; a read-only Schedule opens none, nor does an editor left open by a refused
		/// text, which keeps its appointment. Presses in the editor stay there.
		/// </summary>
		private void start_main_edit(AppointmentItem item, string text)
		{
			if (this.m_textBoxEdit != null)
			{
				this.m_appointmentBeingEdited = this.m_textBoxEdit.Appointment;
				return;
			}
			if (this.m_readOnly)
			{
				this.m_appointmentBeingEdited = null;
				return;
			}
			Rectangle bounds = item.Bounds;
			if (this.effectiveView == ScheduleView.DayView && !item.IsBanner)
			{
				bounds = new Rectangle(bounds.X + 7, bounds.Y + 1, bounds.Width - 8, bounds.Height - 2);
			}
			this.m_textBoxEdit = new AppointmentEditor(this, this.m_appointmentBeingEdited, bounds, text);
			this.SubscribeScheduleEvents(this.m_textBoxEdit.TextBox, false);
			this.m_textBoxEdit.TextBox.MouseDown -= new MouseEventHandler(this.OnChildMouseDown);
		}

		#endregion
	}
}
