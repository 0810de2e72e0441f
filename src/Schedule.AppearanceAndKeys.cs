/*
 * Covers the Schedule control's appearance settings (per-view fonts, colors, background image
 * mode), its working-week and working-hour settings, appointment lookups by date, range and owner,
 * scrolling that brings a date or appointment into view, finishing an appointment drag, and
 * keyboard selection movement. The font setters and OnParentFontChanged call UpdateRowHeight,
 * which sets rowHeight. EnsureVisible and the selection code then use rowHeight to count visible
 * rows. Setters that change geometry call RemeasureLayout, and purely visual ones call Invalidate.
 * A key press runs MoveSelection, then SetSelectedRange, then ScrollToSelection, and all of them
 * share selectionFocus, selectionAnchor and the dates collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a Schedule control.
	/// </summary>
	public partial class Schedule:
		ScrollableBase,
		Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport,
		System.ComponentModel.ISupportInitialize
	{
		public void ResetWatermarkImage()
		{
			// Calls Reset on the existing WatermarkImage object instead of assigning a new one.
			WatermarkImage.Reset();
		}

		[Category("Appearance")]
		[DefaultValue(ImageDrawMode.Stretched)]
		[Description("Specifies how the background image of the Schedule is drawn")]
		public ImageDrawMode BackgroundImageDrawMode
		{
			get
			{
				return backgroundImageDrawMode;
			}
			set
			{
				// Enum.IsDefined rejects any integer cast to ImageDrawMode that is not a named
				// member.
				if (!Enum.IsDefined(typeof(ImageDrawMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != backgroundImageDrawMode)
				{
					backgroundImageDrawMode = value;
					// Only the m_rectangleClient area is repainted, not the whole control.
					Invalidate(m_rectangleClient);
				}
			}
		}

		public new Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// BackColor is serialized only when it differs from SystemColors.Window, the value
		/// ResetBackColor restores.
		/// </summary>
		public bool ShouldSerializeBackColor()
		{
			return !BackColor.Equals(SystemColors.Window);
		}

		public void ResetBackColor()
		{
			BackColor = SystemColors.Window;
		}

		private void SetWeekDates(DateTime date)
		{
			// The decremented value below is compared directly with (int)DayOfWeek, in which
			// Sunday is 0.
			int firstDay = GetDayNumber(FirstDayOfWeek);
			firstDay--;
			int dayOfWeek = (int)date.DayOfWeek;
			int offset;
			// offset is how many days date lies after the first weekday, always 0 to 6.
			if (dayOfWeek > firstDay)
			{
				offset = dayOfWeek - firstDay;
			}
			else if (dayOfWeek == firstDay)
			{
				offset = 0;
			}
			else
			{
				// Wraps around the week: with firstDay 1 and a Sunday date (0), offset = 7 - (1 -
				// 0) = 6, so the week starts six days earlier.
				offset = 7 - (firstDay - dayOfWeek);
			}
			// Taking .Date drops the time of day, so every generated date falls at midnight.
			date = date.Date.AddDays(-offset);
			DateTime end = date.AddDays(7);
			dates.ClearDates();
			for (; date < end; date = date.AddDays(1))
			{
				// Only days whose flag is set in workWeekDays are kept, so a Monday-to-Friday mask
				// turns the seven-day window into five dates. The Contains check stops duplicates.
				if ((ToScheduleDayOfWeek(date.DayOfWeek) & workWeekDays) != 0 && !dates.Contains(date.Date))
				{
					dates.AddDate(date);
				}
			}
			// The flag is set before DatesChanged is raised, so handlers already see it set.
			m_datesChanged = true;
			OnDatesChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Outside day view this returns false whatever the dates are. In day view it returns true
		/// when every date's flag is in workWeekDays, including when dates is empty.
		/// </summary>
		private bool AreAllDatesWorkDays()
		{
			if (effectiveView == ScheduleView.DayView)
			{
				foreach (DateTime date in dates)
				{
					if ((ToScheduleDayOfWeek(date.DayOfWeek) & workWeekDays) == 0)
					{
						return false;
					}
				}
			}
			return effectiveView == ScheduleView.DayView;
		}

		/// <summary>
		/// True only for a non-empty run of consecutive days: [Mon, Tue, Wed] passes, but [Mon,
		/// Wed] and a duplicated date fail. The comparison is an exact DateTime match, so a date
		/// carrying a time component also fails.
		/// </summary>
		public bool IsValidRange()
		{
			if (dates.Count == 0)
			{
				return false;
			}
			DateTime previous = dates[0];
			for (int index = 1; index < dates.Count; index++)
			{
				if (dates[index] != previous.AddDays(1))
				{
					return false;
				}
				previous = previous.AddDays(1);
			}
			return true;
		}

		[Browsable(false)]
		public DateRange DateRange
		{
			get
			{
				// Uses the first and last entries as they are stored, not the minimum and maximum.
				// With no dates, both ends are DateTime.MinValue.
				if (dates.Count > 0)
				{
					return new DateRange(dates[0], dates[dates.Count - 1]);
				}
				return new DateRange(DateTime.MinValue, DateTime.MinValue);
			}
		}

		internal Font ScheduleFont
		{
			get
			{
				return scheduleFont;
			}
			set
			{
				// The fonts are compared by reference. A new font only triggers RemeasureLayout
				// while day view is active.
				if (scheduleFont != value)
				{
					scheduleFont = value;
					if (effectiveView == ScheduleView.DayView)
					{
						RemeasureLayout();
					}
				}
			}
		}

		[Category("Fonts")]
		[Description("The font of the text displayed by the Schedule and the appointments on month view")]
		[Localizable(true)]
		public Font MonthFont
		{
			get
			{
				// When no month font is set, the parent's font is used, or Control.DefaultFont if
				// there is no parent. ShouldSerializeMonthFont checks the field, so only an
				// explicitly set font is saved.
				if (monthFont == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return monthFont;
			}
			set
			{
				if (monthFont != value)
				{
					monthFont = value;
					// Runs in every view, because UpdateRowHeight reads the font of the current
					// view. Layout is remeasured only when month view is active.
					UpdateRowHeight();
					if (effectiveView == ScheduleView.MonthView)
					{
						RemeasureLayout();
					}
				}
			}
		}

		public bool ShouldSerializeMonthFont()
		{
			return monthFont != null;
		}

		public void ResetMonthFont()
		{
			MonthFont = null;
		}

		[TypeConverter(typeof(FlagsEnumConverter))]
		[DefaultValue(ScheduleDayOfWeek.Monday | ScheduleDayOfWeek.Tuesday | ScheduleDayOfWeek.Wednesday | ScheduleDayOfWeek.Thursday | ScheduleDayOfWeek.Friday)]
		[Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
		[Description("Indicates the working days of the week")]
		[Category("Dates/Times")]
		[Localizable(true)]
		public ScheduleDayOfWeek WorkWeek
		{
			get
			{
				return workWeekDays;
			}
			set
			{
				if (workWeekDays != value)
				{
					// An empty mask is rejected because it would leave SetWeekDates with no day to
					// add.
					if (value == 0)
					{
						throw new ArgumentException();
					}
					workWeekDays = value;
					// In work-week mode the shown dates are rebuilt from firstDate under the new
					// mask before layout is remeasured.
					if (isWorkWeek)
					{
						SetWeekDates(firstDate);
						needsRelayout = true;
					}
					RemeasureLayout();
				}
			}
		}

		public void Reset()
		{
			// Empties the field, owner, filter and format-condition collections and restores every
			// format style, then remeasures once at the end. FilterCondition is cleared through
			// its property setter.
			fields.Clear();
			owners.Clear();
			storedFilterConditions.Clear();
			FilterCondition = null;
			formatConditions.Clear();
			m_columnFormatStyle.Reset();
			m_selectedInactiveHeaderFormatStyle.Reset();
			vo.Reset();
			vn.Reset();
			time_format_style.Reset();
			vi.Reset();
			vl.Reset();
			vm.Reset();
			vj.Reset();
			vk.Reset();
			m_headerFormatStyle.Reset();
			m_monthHeaderFormatStyle.Reset();
			m_selectedHeaderFormatStyle.Reset();
			RemeasureLayout();
		}

		[DefaultValue(ScheduleDayOfWeek.Sunday)]
		[Description("The first day of the week as displayed in the Schedule")]
		[Localizable(true)]
		[Category("Dates/Times")]
		public ScheduleDayOfWeek FirstDayOfWeek
		{
			get
			{
				return m_firstDayOfWeek;
			}
			set
			{
				if (m_firstDayOfWeek != value)
				{
					m_firstDayOfWeek = value;
					// Also overwrites m_workFirstDayOfWeek. The shown dates are not rebuilt here,
					// only the layout is remeasured.
					m_workFirstDayOfWeek = value;
					RemeasureLayout();
				}
			}
		}

		[Localizable(true)]
		[Description("The font of the text displayed by the Schedule and the appointments on week view.")]
		[Category("Fonts")]
		public Font WeekFont
		{
			get
			{
				if (weekFont == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return weekFont;
			}
			set
			{
				if (weekFont != value)
				{
					weekFont = value;
					UpdateRowHeight();
					if (effectiveView == ScheduleView.WeekView)
					{
						RemeasureLayout();
					}
				}
			}
		}

		public bool ShouldSerializeWeekFont()
		{
			return weekFont != null;
		}

		public void ResetWeekFont()
		{
			WeekFont = null;
		}

		public ScheduleAppointment[] GetAppointmentsFromDate(DateTime date)
		{
			// Copies the ArrayList result into a typed array in enumeration order. No match gives
			// a zero-length array.
			ArrayList list = this.appointments.GetRange(date);
			ScheduleAppointment[] appointments = new ScheduleAppointment[list.Count];
			int index = 0;
			foreach (ScheduleAppointment appointment in list)
			{
				appointments[index] = appointment;
				index++;
			}
			return appointments;
		}

		public ScheduleAppointment[] GetAppointmentsFromRange(DateRange range)
		{
			ArrayList list = this.appointments.GetRange(range);
			ScheduleAppointment[] appointments = new ScheduleAppointment[list.Count];
			int index = 0;
			foreach (ScheduleAppointment appointment in list)
			{
				appointments[index] = appointment;
				index++;
			}
			return appointments;
		}

		public ScheduleAppointment[] GetAppointmentsFromRange(DateRange range, ScheduleAppointmentOwner owner)
		{
			// In this condition appointments is the field. Inside the block a local array with the
			// same name shadows it, hence this.appointments. If grouping is off or owner is null,
			// the owner is ignored and every appointment in the range is returned.
			if (GroupAppointments && appointments != null && owner != null)
			{
				ArrayList list = this.appointments.GetRange(range, owner.Value);
				ScheduleAppointment[] appointments = new ScheduleAppointment[list.Count];
				int index = 0;
				foreach (ScheduleAppointment appointment in list)
				{
					appointments[index] = appointment;
					index++;
				}
				return appointments;
			}
			return GetAppointmentsFromRange(range);
		}

		[Localizable(true)]
		[Category("Fonts")]
		[Description("The font of the text displayed by the Schedule and the appointments on day view")]
		public Font DayFont
		{
			get
			{
				if (dayFont == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return dayFont;
			}
			set
			{
				if (dayFont != value)
				{
					dayFont = value;
					UpdateRowHeight();
					if (effectiveView == ScheduleView.DayView)
					{
						RemeasureLayout();
					}
				}
			}
		}

		public bool ShouldSerializeDayFont()
		{
			return dayFont != null;
		}

		public void ResetDayFont()
		{
			DayFont = null;
		}

		protected override void OnParentFontChanged(EventArgs e)
		{
			base.OnParentFontChanged(e);
			// Only the current view's font matters, and only when that font is unset and so
			// inherits the parent's. For example, in week view with WeekFont set, a parent font
			// change does nothing here.
			if (dayFont == null && effectiveView == ScheduleView.DayView)
			{
				UpdateRowHeight();
				RemeasureLayout();
				return;
			}
			if (weekFont == null && effectiveView == ScheduleView.WeekView)
			{
				UpdateRowHeight();
				RemeasureLayout();
				return;
			}
			if (monthFont == null && effectiveView == ScheduleView.MonthView)
			{
				UpdateRowHeight();
				RemeasureLayout();
			}
		}

		[Category("Behavior")]
		[Description("Indicates wheter the day-navigation buttons are displayed")]
		[DefaultValue(false)]
		public bool DayNavigationButtons
		{
			get
			{
				return dayNavigationButtons;
			}
			set
			{
				if (dayNavigationButtons != value)
				{
					dayNavigationButtons = value;
					// allDayPanel can be null. The flag is still stored so it can be applied once
					// the panel exists.
					if (allDayPanel != null)
					{
						allDayPanel.ShowNavigationButtons(value);
					}
				}
			}
		}

		[Localizable(true)]
		[Category("Dates/Times")]
		[Description("Indicates the start time of the day for the working hours.")]
		public TimeSpan WorkStartTime
		{
			get
			{
				return workStartTime;
			}
			set
			{
				if (workStartTime != value)
				{
					TimeSpan old = workStartTime;
					workStartTime = value;
					// Moves the selection only if it is exactly one slot starting at the old work
					// start. With minuteInterval 30, an 8:00–8:30 selection becomes 9:00–9:30 when
					// the start changes to 9:00. Any other selection is left alone.
					if (m_selectedDateRange.Start.TimeOfDay == old && m_selectedDateRange.End.TimeOfDay == old.Add(new TimeSpan(0, minuteInterval, 0)))
					{
						SetSelectedRange(m_selectedDateRange.Start.Date.Add(workStartTime), m_selectedDateRange.Start.Date.Add(workStartTime).AddMinutes(minuteInterval));
					}
					RemeasureLayout();
				}
			}
		}

		public bool ShouldSerializeWorkStartTime()
		{
			// The default work start is 8:00. ResetWorkStartTime restores it.
			return !workStartTime.Equals(new TimeSpan(8, 0, 0));
		}

		public void ResetWorkStartTime()
		{
			WorkStartTime = new TimeSpan(8, 0, 0);
		}

		[Localizable(true)]
		[Category("Dates/Times")]
		[Description("Indicates the end time of the day for the working hours.")]
		public TimeSpan WorkEndTime
		{
			get
			{
				return workEndTime;
			}
			set
			{
				if (workEndTime != value)
				{
					workEndTime = value;
					RemeasureLayout();
				}
			}
		}

		public bool ShouldSerializeWorkEndTime()
		{
			// The default work end is 17:00. ResetWorkEndTime restores it.
			return !workEndTime.Equals(new TimeSpan(17, 0, 0));
		}

		public void ResetWorkEndTime()
		{
			WorkEndTime = new TimeSpan(17, 0, 0);
		}

		/// <summary>
		/// rowHeight is the current view's font height, truncated, plus 6, with a floor of 19. A
		/// 13.8 height gives 19, and a 20.5 height gives 26. In day view rows are then stretched to
		/// fill the client height.
		/// </summary>
		private void UpdateRowHeight()
		{
			Font font = null;
			if (effectiveView == ScheduleView.DayView)
			{
				font = DayFont;
			}
			else if (effectiveView == ScheduleView.WeekView)
			{
				font = WeekFont;
			}
			else
			{
				font = MonthFont;
			}
			if (font != null)
			{
				rowHeight = (int)font.GetHeight() + 6;
			}
			else
			{
				rowHeight = 19;
			}
			if (rowHeight < 19)
			{
				rowHeight = 19;
			}
			if (effectiveView == ScheduleView.DayView)
			{
				// interval rows per hour over 24 hours. For example, an interval of 2 gives 48
				// rows.
				int rowCount = (int)interval * 24;
				// topAreaHeight is computed only while it is 0: two rows plus 2 pixels, plus a
				// third row for owner column headers when grouping.
				if (topAreaHeight == 0)
				{
					topAreaHeight = rowHeight * 2 + 2;
					if (GroupAppointments && m_showColumnHeaders)
					{
						topAreaHeight += rowHeight;
					}
				}
				// Rows only ever grow here. With 48 rows, a client height of 1000 and a top area
				// of 40, 19 × 48 = 912 fits, so rowHeight becomes 960 / 48 = 20.
				if (rowHeight * rowCount < ClientRectangle.Height - topAreaHeight)
				{
					rowHeight = (ClientRectangle.Height - topAreaHeight) / rowCount;
				}
			}
		}

		public void EnsureVisible(DateTime date, ScheduleAppointmentOwner owner)
		{
			if (!dates.Contains(date.Date))
			{
				if (Date.Date != date.Date)
				{
					Date = date;
					// Update() paints immediately, before the scroll positions below are computed.
					Update();
				}
			}
			if (effectiveView == ScheduleView.DayView)
			{
				// The cast applies to TotalMinutes, then integer division follows. For example,
				// 10:45 with a 15-minute interval gives 645 / 15 = row 43.
				int row = (int)date.TimeOfDay.TotalMinutes / minuteInterval;
				int visibleRows = (ClientRectangle.Height - topAreaHeight) / rowHeight;
				if (dayViewScroll != null)
				{
					int lastRow = dayViewScroll.GetPosition() + visibleRows;
					if (row < dayViewScroll.GetPosition() || row >= lastRow)
					{
						// Scrolls only when the row is above the first visible row or at or past
						// the row just below the last visible one. The target row becomes the new
						// scroll value.
						base.GetScrollState().SetValue(row);
					}
				}
				else
				{
					// Before the scroll object exists, the row is kept in pendingFirstRow instead.
					pendingFirstRow = row;
				}
				if (dayColumns > 0)
				{
					ScheduleColumn column = null;
					if (GroupAppointments && owner != null)
					{
						column = FindColumn(date, owner);
					}
					else
					{
						column = FindColumn(date);
					}
					// If the column lies outside firstVisibleColumn through firstVisibleColumn +
					// dayColumns - 1, its index becomes the horizontal scroll value.
					if (column != null && (column.GetIndex() < firstVisibleColumn || column.GetIndex() > firstVisibleColumn + dayColumns - 1))
					{
						base.GetHorizontalScrollState().SetValue(column.GetIndex());
						return;
					}
				}
			}
			else if (GroupAppointments && owner != null)
			{
				// Outside day view, only the current owner changes, and only when grouping with an
				// owner given.
				CurrentOwner = owner;
			}
		}

		public void EnsureVisible(ScheduleAppointment appointment)
		{
			if (appointment == null)
			{
				return;
			}
			// The owner is looked up among visible owners only. If it is not found, null is passed
			// and the date-only column lookup is used.
			EnsureVisible(appointment.StartTime, FindVisibleOwner(appointment.SilentOwner));
		}

		public void EnsureVisible(DateTime date)
		{
			if (dayColumns > 0)
			{
				// With day columns shown, this uses the owner overload with custom_owner.
				EnsureVisible(date, custom_owner);
				return;
			}
			if (!dates.Contains(date.Date))
			{
				// Unlike the owner overload, this sets needsRelayout rather than forcing an
				// immediate Update.
				Date = date;
				needsRelayout = true;
			}
			if (effectiveView == ScheduleView.DayView)
			{
				int row = (int)date.TimeOfDay.TotalMinutes / minuteInterval;
				int visibleRows = (ClientRectangle.Height - topAreaHeight) / rowHeight;
				if (dayViewScroll != null)
				{
					int lastRow = dayViewScroll.GetPosition() + visibleRows;
					if (row < dayViewScroll.GetPosition() || row >= lastRow)
					{
						base.GetScrollState().SetValue(row);
						return;
					}
				}
				else
				{
					pendingFirstRow = row;
				}
			}
		}

		public void EnsureVisible(TimeSpan time)
		{
			// Applies the time to the first shown date. Nothing happens outside day view or when
			// no dates are shown.
			if (effectiveView == ScheduleView.DayView && dates.Count > 0)
			{
				EnsureVisible(dates[0].Add(time));
			}
		}

		private void EndAppointmentDrag()
		{
			// Resize path: a left-edge resize changes StartTime, and any other resize changes
			// EndTime. If the times are unchanged, nothing happens.
			if (dragType != DragType.Move)
			{
				AppointmentChange change = AppointmentChange.EndTime;
				if (dragType == DragType.ResizeLeft)
				{
					change = AppointmentChange.StartTime;
				}
				if (dragAppointment.StartTime != dragStartTime || dragAppointment.EndTime != dragEndTime)
				{
					// The dragged times are saved and the pre-drag times and DisplayEnd restored
					// first. AppointmentChanging handlers therefore see the original appointment,
					// with the new value offered as ProposedValue.
					DateTime newStart = dragAppointment.SilentStartTime;
					DateTime newEnd = dragAppointment.SilentEndTime;
					dragAppointment.SilentStartTime = dragStartTime;
					dragAppointment.SilentEndTime = dragEndTime;
					dragAppointment.DisplayEnd = dragDisplayEnd;
					bool cancel = false;
					if (change == AppointmentChange.StartTime)
					{
						AppointmentChangeCancelEventArgs startArgs = new AppointmentChangeCancelEventArgs(dragAppointment, AppointmentChange.StartTime, newStart);
						OnAppointmentChanging(startArgs);
						// A handler may replace the proposed value. That replacement is what gets
						// applied below.
						newStart = (DateTime)startArgs.ProposedValue;
						cancel = startArgs.Cancel;
					}
					else if (change == AppointmentChange.EndTime)
					{
						AppointmentChangeCancelEventArgs endArgs = new AppointmentChangeCancelEventArgs(dragAppointment, AppointmentChange.EndTime, newEnd);
						OnAppointmentChanging(endArgs);
						newEnd = (DateTime)endArgs.ProposedValue;
						cancel = endArgs.Cancel;
					}
					// If cancelled, the appointment keeps its restored pre-drag times and its edit
					// state is set to None.
					if (cancel)
					{
						SetEditState(dragAppointment.DataRow, dragAppointment, EditType.None);
						Invalidate();
						return;
					}
					// Both times are written back, even though only one of them went through the
					// changing event.
					dragAppointment.SilentStartTime = newStart;
					dragAppointment.SilentEndTime = newEnd;
					SetEditState(dragAppointment.DataRow, dragAppointment, EditType.Change);
					OnAppointmentChanged(dragAppointment, change);
					return;
				}
			}
			else
			{
				// The loops below walk this copy rather than selectedAppointments itself.
				ArrayList selected = new ArrayList();
				foreach (ScheduleAppointment appointment in selectedAppointments)
				{
					selected.Add(appointment);
				}
				if (dragAppointment.StartTime != dragStartTime)
				{
					DateTime originalStart = dragAppointment.SilentStartTime;
					// offset is the reverse of the drag. If an appointment was dragged from 9:00
					// to 10:30, it is -1:30, which puts each selected appointment back at its
					// start, and the owner is set to dragOwner when one exists.
					TimeSpan offset = dragStartTime.Subtract(dragAppointment.SilentStartTime);
					ScheduleAppointmentOwner owner = FindVisibleOwner(dragAppointment.Owner);
					foreach (ScheduleAppointment appointment in selected)
					{
						DateTime start = appointment.StartTime.Add(offset);
						DateTime end = start.Add(appointment.Duration);
						appointment.SilentStartTime = start;
						appointment.SilentEndTime = end;
						if (dragOwner != null)
						{
							appointment.SilentOwner = dragOwner.Value;
						}
					}
					// The forward delta (+1:30 in the same example) is then applied through
					// MoveSelectedAppointments. Day view uses the owner of the dragged
					// appointment, and other views use CurrentOwner.
					offset = originalStart.Subtract(dragStartTime);
					if (effectiveView != ScheduleView.DayView)
					{
						MoveSelectedAppointments(offset, CurrentOwner);
					}
					else
					{
						MoveSelectedAppointments(offset, owner);
					}
				}
				else if (GroupAppointments && dragOwner != null && !dragOwner.Matches(dragAppointment.SilentOwner))
				{
					object previousOwner = dragAppointment.Owner;
					foreach (ScheduleAppointment appointment in selected)
					{
						appointment.SilentOwner = dragOwner.Value;
						// DroppingAppointment is raised once per selected appointment. A cancelled
						// drop only marks the layout for redoing.
						DroppingAppointmentEventArgs args = new DroppingAppointmentEventArgs(appointment, appointment.StartTime, appointment.EndTime, previousOwner);
						OnDroppingAppointment(args);
						if (!args.Cancel)
						{
							appointment.Owner = previousOwner;
							if (dragOwner.Matches(appointment.Owner))
							{
								needsRelayout = true;
								SetEditState(appointment.DataRow, appointment, EditType.Change);
							}
						}
						else
						{
							needsRelayout = true;
						}
					}
				}
				// Copy drop: the dragged appointments are removed with syncWithDataSource cleared,
				// then re-added with it set. Only the Add calls run while syncing is on.
				if (dropAsCopy)
				{
					syncWithDataSource = false;
					foreach (ScheduleAppointment appointment in draggedAppointments)
					{
						appointments.RemoveSilently(appointment);
						filtered_apps.RemoveSilently(appointment);
					}
					syncWithDataSource = true;
					foreach (ScheduleAppointment appointment in draggedAppointments)
					{
						appointments.Add(appointment);
					}
				}
				else
				{
					if (draggedAppointments != null)
					{
						// For a plain move, each dragged appointment's drag copy is discarded.
						foreach (ScheduleAppointment appointment in draggedAppointments)
						{
							appointment.DiscardDragCopy();
						}
					}
					if (GroupAppointments)
					{
						// Any exception in this block, such as one from a null dragOwner, is
						// swallowed and leaves edit states unchanged.
						try
						{
							if (!dragOwner.Matches(dragAppointment.SilentOwner))
							{
								foreach (ScheduleAppointment appointment in selected)
								{
									needsRelayout = true;
									SetEditState(appointment.DataRow, appointment, EditType.Change);
								}
							}
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Only in bound mode, and true when the descriptor for that field is set. Other change
		/// kinds, and unbound mode, give false.
		/// </summary>
		internal bool IsFieldBound(AppointmentChange change)
		{
			if (!IsUnbound)
			{
				switch (change)
				{
					case AppointmentChange.EndTime:
						return end_desc != null;
					case AppointmentChange.StartTime:
						return start_desc != null;
					case AppointmentChange.Owner:
						return owner_desc != null;
					case AppointmentChange.Text:
						return text_desc != null;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Always returns true. It throws only in bound mode, when the field's descriptor is set
		/// and throwing is on.
		/// </summary>
		internal bool CheckFieldEditable(AppointmentChange change)
		{
			if (!IsUnbound)
			{
				switch (change)
				{
					case AppointmentChange.EndTime:
						if (end_desc != null && throwing)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.StartTime:
						if (start_desc != null && throwing)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.Owner:
						if (owner_desc != null && throwing)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.Text:
						if (text_desc != null && throwing)
						{
							throw new InvalidOperationException("");
						}
						return true;
					default:
						return true;
				}
			}
			return true;
		}

		internal ScheduleAppointmentOwner FindOwner(object value)
		{
			foreach (ScheduleAppointmentOwner owner in owners)
			{
				// Tries reference equality first, then Equals, and returns the first owner that
				// matches. A null value matches an owner whose Value is null. If nothing matches,
				// the result is null.
				if (owner.Value == value || owner.Value != null && owner.Value.Equals(value))
				{
					return owner;
				}
			}
			return null;
		}

		private ScheduleAppointmentOwner FindVisibleOwner(object value)
		{
			// Searches only visibleOwners using Matches, so a hidden owner gives null.
			foreach (ScheduleAppointmentOwner owner in visibleOwners)
			{
				if (owner.Matches(value))
				{
					return owner;
				}
			}
			return null;
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback(e);
			// While day columns are being resized, a VSplit cursor is shown inside the client area
			// and the default cursors outside it.
			if (m_resizingDayColumns)
			{
				if (ClientRectangle.Contains(PointToClient(Cursor.Position)))
				{
					e.UseDefaultCursors = false;
					SetCursor(Cursors.VSplit);
					return;
				}
				e.UseDefaultCursors = true;
				return;
			}
			if (m_dragging)
			{
				// Resizing an appointment shows SizeNS in day view, where time runs down the rows,
				// and SizeWE in other views. Moving keeps the default drag cursors.
				if (dragType != DragType.Move)
				{
					e.UseDefaultCursors = false;
					if (effectiveView == ScheduleView.DayView)
					{
						SetCursor(Cursors.SizeNS);
						return;
					}
					SetCursor(Cursors.SizeWE);
					return;
				}
				e.UseDefaultCursors = true;
			}
		}

		[Description("The color of the grid lines")]
		public Color GridLineColor
		{
			get
			{
				return gridLineColor;
			}
			set
			{
				if (gridLineColor != value)
				{
					gridLineColor = value;
					Invalidate();
				}
			}
		}

		public bool ShouldSerializeGridLineColor()
		{
			// ControlDarkDark is the default grid line color. ResetGridLineColor restores it.
			return !gridLineColor.Equals(SystemColors.ControlDarkDark);
		}

		public void ResetGridLineColor()
		{
			GridLineColor = SystemColors.ControlDarkDark;
		}

		[DefaultValue(true)]
		[Description("Indicating whether the appointment's start and end time will be shown when the appointment is not fully displayed by the control.")]
		public bool ShowTimeHintOnAppointments
		{
			get
			{
				return showTimeHintOnAppointments;
			}
			set
			{
				if (showTimeHintOnAppointments != value)
				{
					showTimeHintOnAppointments = value;
					Invalidate();
				}
			}
		}

		[Description("Specifies whether the minutes should be displayed in the time navigator bar.")]
		[DefaultValue(false)]
		public bool ShowMinutesInTimeNavigator
		{
			get
			{
				return showMinutesInTimeNavigator;
			}
			set
			{
				if (showMinutesInTimeNavigator != value)
				{
					showMinutesInTimeNavigator = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Checks only when the dragged appointment's start still equals dragStartTime. It is then
		/// true if any given date is absent from the shown dates. The parameter shadows the field,
		/// hence this.dates.
		/// </summary>
		private bool HasDatesOutsideView(ArrayList dates)
		{
			if (dragAppointment.SilentStartTime == dragStartTime)
			{
				foreach (DateTime date in dates)
				{
					if (!this.dates.Contains(date))
					{
						return true;
					}
				}
			}
			return false;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// The hasFocus guard keeps repeated focus notifications from raising the event or
			// repainting again.
			if (!hasFocus)
			{
				base.OnGotFocus(e);
				Invalidate();
				hasFocus = true;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// While a child still holds focus, the loss is ignored and hasFocus stays true.
			if (!ContainsFocus)
			{
				base.OnLostFocus(e);
				Invalidate();
				hasFocus = false;
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			if (m_dragging && dragType == DragType.Move)
			{
				// Control must be the only modifier, because the comparison is an exact match.
				// Ctrl+Shift therefore gives a Move effect.
				if (dragCopyAllowed && Control.ModifierKeys == Keys.Control)
				{
					e.Effect = DragDropEffects.Copy;
					return;
				}
				e.Effect = DragDropEffects.Move;
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow and paging keys, alone or with Shift, are claimed as input keys unless
			// ignoreNavigationKeys is set. Other combinations, such as Ctrl+Up, fall through to
			// the base class.
			if ((keyData & ~Keys.Shift) == Keys.Down || (keyData & ~Keys.Shift) == Keys.Up || (keyData & ~Keys.Shift) == Keys.Left || (keyData & ~Keys.Shift) == Keys.Right)
			{
				return !ignoreNavigationKeys;
			}
			if ((keyData & ~Keys.Shift) == Keys.PageUp || (keyData & ~Keys.Shift) == Keys.PageDown || (keyData & ~Keys.Shift) == Keys.Home || (keyData & ~Keys.Shift) == Keys.End)
			{
				return !ignoreNavigationKeys;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool IsInputChar(char charCode)
		{
			// Letters and digits count as input characters, so typing reaches the control's key
			// handling.
			if (char.IsLetterOrDigit(charCode))
			{
				return true;
			}
			return base.IsInputChar(charCode);
		}

		private void MoveSelection(TimeSpan offset, Keys key)
		{
			// A zero offset does nothing.
			if (offset != TimeSpan.Zero)
			{
				DateTime start, end;
				if (effectiveView == ScheduleView.DayView)
				{
					if (key == Keys.Up || key == Keys.Down)
					{
						// Up and Down never cross midnight. With 15-minute slots, moving Down from
						// 23:45 reaches the next day, so the key is ignored.
						if (selectionFocus.Date == selectionFocus.Add(offset).Date)
						{
							start = selectionFocus.Add(offset);
							end = start.AddMinutes(minuteInterval);
						}
						else
						{
							return;
						}
					}
					else
					{
						start = selectionFocus.Add(offset);
						end = start.AddMinutes(minuteInterval);
						if (key == Keys.Left)
						{
							// Moving left off the shown days steps the view back. In WorkWeek view
							// the target is mapped to the last shown date, keeping its time of
							// day.
							if (!dates.Contains(start.Date))
							{
								MovePrevious();
								if (View == ScheduleView.WorkWeek)
								{
									try
									{
										// If indexing fails, for example when dates is empty, the
										// exception is swallowed and start is left unmapped.
										TimeSpan duration = end.Subtract(start);
										start = dates[dates.Count - 1].Date.Add(start.TimeOfDay);
										end = start.Add(duration);
									}
									catch
									{
									}
								}
							}
						}
						else if (!dates.Contains(start.Date))
						{
							// Moving right off the shown days steps the view forward. In WorkWeek
							// view the target is mapped to firstDate with the same time of day.
							MoveNext();
							if (View == ScheduleView.WorkWeek)
							{
								TimeSpan duration = end.Subtract(start);
								start = firstDate.Date.Add(start.TimeOfDay);
								end = start.Add(duration);
							}
						}
					}
				}
				else
				{
					// Outside day view, the selection is always one whole day.
					start = selectionFocus.Add(offset);
					end = start.AddDays(1);
				}
				// minDate is compared with the full DateTime, but maxDate only with the date part.
				if (start < minDate)
				{
					return;
				}
				if (start.Date > maxDate)
				{
					return;
				}
				// Focus and anchor are reset together, so an arrow key without Shift collapses any
				// extended selection.
				selectionFocus = start;
				selectionAnchor = start;
				SetSelectedRange(new DateRange(start, end));
				ScrollToSelection(key);
				Invalidate();
				Update();
			}
		}

		private void ScrollToSelection(Keys key)
		{
			if (effectiveView != ScheduleView.DayView)
			{
				switch (key)
				{
					case Keys.Left:
					case Keys.Up:
					case Keys.Shift | Keys.Left:
					case Keys.Shift | Keys.Up:
						// Past the first shown date, the week origin steps back one and the
						// resulting scrollWeekOrigin is pushed to the scroll bar.
						if (selectionAnchor.Date < DateRange.Start.Date)
						{
							SetScrollValue(scrollWeekOrigin - 1);
							base.GetScrollState().SetValue(scrollWeekOrigin);
							return;
						}
						break;
					case Keys.Right:
					case Keys.Down:
					case Keys.Shift | Keys.Right:
					case Keys.Shift | Keys.Down:
						// Past the last shown date, the week origin steps forward one and is
						// synced to the scroll bar the same way.
						if (selectionAnchor > DateRange.End)
						{
							SetScrollValue(scrollWeekOrigin + 1);
							base.GetScrollState().SetValue(scrollWeekOrigin);
							return;
						}
						break;
				}
			}
			else
			{
				// Bottom of the visible time. For example, firstVisibleTime 8:00 with a page of 20
				// rows of 30 minutes gives 18:00, so selecting 18:00–18:30 scrolls down one row.
				TimeSpan lastVisibleTime = firstVisibleTime.Add(new TimeSpan(0, base.GetScrollState().GetPageSize() * minuteInterval, 0));
				if (m_selectedDateRange.End.TimeOfDay > lastVisibleTime)
				{
					ScrollState scrollBar = base.GetScrollState();
					scrollBar.SetValue(scrollBar.GetValue() + 1);
				}
				else if (m_selectedDateRange.End.TimeOfDay == TimeSpan.Zero)
				{
					if (m_selectedDateRange.End > m_selectedDateRange.Start)
					{
						ScrollState scrollBar = base.GetScrollState();
						scrollBar.SetValue(scrollBar.GetValue() + 1);
					}
				}
				else if (m_selectedDateRange.Start.TimeOfDay < firstVisibleTime)
				{
					ScrollState scrollBar = base.GetScrollState();
					scrollBar.SetValue(scrollBar.GetValue() - 1);
				}
				if (dayColumns > 1)
				{
					// With multiple day columns, the horizontal scroll moves to the selected date.
					// Each date spans one column, or one column per visible owner when grouping.
					int columnsPerDay = 1;
					if (GroupAppointments)
					{
						columnsPerDay = visibleOwners.Count;
					}
					int dayIndex = 0;
					bool found = false;
					foreach (DateTime date in dates)
					{
						if (date.Date == m_selectedDateRange.Start.Date)
						{
							found = true;
							break;
						}
						dayIndex++;
					}
					if (found)
					{
						int column = base.GetHorizontalScrollState().GetValue();
						if (column > 0)
						{
							if (visibleOwners.Count > 0)
							{
								// The offset within the day is the current value reduced modulo
								// the owner count. Without owners it is decremented by one
								// instead.
								while (column >= visibleOwners.Count)
								{
									column -= visibleOwners.Count;
								}
							}
							else
							{
								column--;
							}
						}
						// For example, with 3 owners and a current value of 7, the offset is 1. A
						// selection on the third date (index 2) then gives 3 × 2 + 1 = 7.
						base.GetHorizontalScrollState().SetValue(columnsPerDay * dayIndex + column);
					}
				}
			}
		}

		/// <summary>
		/// Hit-tests the near edge of the column's row: the left edge going backward, the right
		/// edge going forward. If that date differs from the anchor's date it is returned at once.
		/// </summary>
		private DateTime GetAdjacentDate(bool backward, ScheduleColumn column)
		{
			DateTime date;
			if (backward)
			{
				date = GetDateAt(ClientRectangle.Left + 1, column.Bounds.Top);
				if (date != selectionAnchor.Date)
				{
					return date;
				}
				// Otherwise the week origin steps once and the view is laid out again, so the
				// second hit test sees the new layout.
				SetScrollValue(scrollWeekOrigin - 1);
				base.GetScrollState().SetValue(scrollWeekOrigin);
				LayoutView((Graphics)null);
				date = GetDateAt(GetClientRight() - 1, column.Bounds.Top);
				if (date < selectionAnchor.Date)
				{
					return date;
				}
				// Returns the full selectionAnchor only when the newly shown edge is not strictly
				// earlier than the anchor's date.
				return selectionAnchor;
			}
			date = GetDateAt(GetClientRight() - 1, column.Bounds.Top);
			if (date != selectionAnchor.Date)
			{
				return date;
			}
			SetScrollValue(scrollWeekOrigin + 1);
			base.GetScrollState().SetValue(scrollWeekOrigin);
			LayoutView((Graphics)null);
			date = GetDateAt(ClientRectangle.Left + 1, column.Bounds.Top);
			if (date > selectionAnchor.Date)
			{
				return date;
			}
			// Mirrors the backward case: the full anchor is returned unless the new edge date is
			// strictly later.
			return selectionAnchor;
		}
	}
}
