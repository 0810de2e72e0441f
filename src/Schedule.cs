/*
 * Backs a calendar control that shows appointments in a day-type grid (day view and work week) or
 * in week and month views. It reports to the shared field framework that fields, filters and
 * format conditions are supported, and throws for grouping and sorting. The Date and View setters
 * validate any pending edit, reset the selection and scroll state, set needsRelayout and request a
 * new layout. LayoutDayAppointments then packs each column's short appointments into parallel slot
 * columns through PlaceAppointment and CanPlace. LayoutAllDayAppointments turns appointments of 24
 * hours or more into per-day banner items in the top area, and that area only ever grows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.Schedule
{
	public partial class Schedule : ScrollableBase, IJanusXmlLayoutsSupport, ISupportInitialize, IJanusControl, IJanusFieldOwner
	{
		#region Implementation of IJanusFieldOwner Members

		/// <summary>
		/// Fields, FilterCondition, FormatConditions and StoredFilterConditions report true. Every
		/// other feature reports false, including the groups, sort keys, header totals and children
		/// whose members below throw NotSupportedException.
		/// </summary>
		bool IJanusFieldOwner.Supports(FieldOwnerSupportedFeature feature)
		{
			switch (feature)
			{
				case FieldOwnerSupportedFeature.Fields:
				case FieldOwnerSupportedFeature.FilterCondition:
				case FieldOwnerSupportedFeature.FormatConditions:
				case FieldOwnerSupportedFeature.StoredFilterConditions:
					return true;
				default:
					return false;
			}
		}

		IJanusControl IJanusFieldOwner.Owner
		{
			get { return this; }
		}

		IList IJanusFieldOwner.Fields
		{
			get { return this.fields; }
		}

		IJanusFilterCondition IJanusFieldOwner.FilterCondition
		{
			get { return (IJanusFilterCondition)this.filterCondition; }
			// The setter goes through the public FilterCondition property rather than the field,
			// so whatever that property does on change applies here too. A value that is not an
			// IFilterCondition makes the cast throw InvalidCastException.
			set { FilterCondition = (IFilterCondition)value; }
		}

		IList IJanusFieldOwner.FormatConditions
		{
			get { return this.formatConditions; }
		}

		IList IJanusFieldOwner.GroupHeaderTotals
		{
			// Callers must check Supports first, which reports false for header totals, groups and
			// sort keys.
			get { throw new NotSupportedException(); }
		}

		IList IJanusFieldOwner.Groups
		{
			get { throw new NotSupportedException(); }
		}

		IList IJanusFieldOwner.SortKeys
		{
			get { throw new NotSupportedException(); }
		}

		IList IJanusFieldOwner.StoredFilterConditions
		{
			get { return this.storedFilterConditions; }
		}

		bool IJanusFieldOwner.HasChildren
		{
			// Reports false, consistent with Children throwing.
			get { return false; }
		}

		IList IJanusFieldOwner.Children
		{
			get { throw new NotSupportedException(); }
		}

		#endregion

		#region Public Function

		/// <summary>
		/// Gets the string representation of the Schedule version.
		///</summary>
		public static string GetScheduleVersionString()
		{
			// Reads the version from this assembly's metadata, not from any runtime setting.
			return typeof(Schedule).Assembly.GetName().Version.ToString();
		}

		#endregion

		#region Local properties and methods.

		private int GetClientRight()
		{
			// Equivalent to ClientRectangle.Right, the first pixel column past the client area.
			return base.ClientRectangle.Width + base.ClientRectangle.Left;
		}

		private int GetClientBottom()
		{
			// Equivalent to ClientRectangle.Bottom.
			return base.ClientRectangle.Height + base.ClientRectangle.Top;
		}

		private void ShowScrollDateTip()
		{
			DateTime tipDate;
			// One scroll unit is one week, counted from scrollWeekOrigin, the scroll value that
			// corresponds to firstDate. For example, a value of 12 with an origin of 10 gives 14
			// days after firstDate.
			int days = (base.GetScrollState().GetValue() - this.scrollWeekOrigin) * 7;
			try
			{
				// AddDays throws when the result falls outside the DateTime range, so a scroll far
				// past either end falls back to firstDate.
				tipDate = this.firstDate.AddDays(days);
			}
			catch
			{
				tipDate = this.firstDate;
			}
			// The first call creates, sizes and places the tip. Later calls only change its date,
			// so the tip keeps the position it got when it was created.
			if (this.dateTip == null)
			{
				this.dateTip = new DateTip(this, tipDate, -1, HiddenAppointmentMode.Manual);
				Point cursorPosition = Cursor.Position;
				Graphics graphics = base.CreateGraphics();
				cursorPosition = base.PointToClient(cursorPosition);
				// The size comes from the short date text in the control font, plus 2 px of
				// padding on each axis.
				Size tipSize = graphics.MeasureString(tipDate.ToShortDateString(), base.Font, 0).ToSize();
				tipSize.Width += 2;
				tipSize.Height += 2;
				// Right-aligned 5 px inside the client's right edge, at the cursor's current
				// height in client coordinates.
				Rectangle tipBounds = new Rectangle(GetClientRight() - tipSize.Width - 5, cursorPosition.Y, tipSize.Width, tipSize.Height);
				this.dateTip.Bounds = tipBounds;
				this.dateTip.ShowTip(true);
				graphics.Dispose();
				graphics = null;
				base.Controls.Add(this.dateTip);
				return;
			}
			// Update after Invalidate repaints at once, so the tip keeps pace with a scroll drag
			// instead of waiting for the message queue.
			this.dateTip.Date = tipDate;
			this.dateTip.Invalidate();
			this.dateTip.Update();
		}

		#endregion

		#region Public Properties and Methods

		/// <summary>
		/// Gets the MinuteInterval used in the DayView and WorkWeek.
		///</summary>
		[Browsable(false)]
		public int MinuteInterval
		{
			// Row length in minutes for the day-type grid; PlaceAppointment and CanPlace use it to
			// turn times into row indexes.
			get { return this.minuteInterval; }
		}

		/// <summary>
		/// Disposes the specified Schedule.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The owned component and the refresh timer are released whatever the disposing flag
			// says. The timer is stopped before disposal so no tick fires on a half-disposed
			// control.
			if (this.ownedComponent != null)
			{
				this.ownedComponent.Dispose();
				this.ownedComponent = null;
			}
			if (this.refreshTimer != null)
			{
				this.refreshTimer.Stop();
				this.refreshTimer.Dispose();
				this.refreshTimer = null;
			}
			if (disposing && this.ownedDisposable != null)
			{
				((IDisposable)this.ownedDisposable).Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Collects all visible ScheduleOwners.
		/// </summary>
		private void UpdateVisibleOwners()
		{
			// A new list is built on each call, so callers holding the old list keep a snapshot.
			// Owners keep the same order they have in Owners.
			this.visibleOwners = new ArrayList();
			foreach (ScheduleAppointmentOwner owner in this.owners)
			{
				if (owner.Visible)
				{
					this.visibleOwners.Add(owner);
				}
			}
		}

		/// <summary>
		/// Gets the ScheduleAppointmentOwnerCollection object that contains all ScheduleAppointmentOwner objects of this Schedule.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public ScheduleAppointmentOwnerCollection Owners
		{
			get { return this.owners; }
		}

		/// <summary>
		/// Gets the collection of ScheduleAppointment objects contained in this Schedule control.
		///</summary>
		[Description("Represents the collection of the appointments contained in this Schedule"), Browsable(false)]
		public ScheduleAppointmentCollection Appointments
		{
			get { return this.appointments; }
		}

		/// <summary>
		/// Gets or sets a DateTime object that represents the first visible date.
		///</summary>
		[Description("Represents the first visible date in the control"), Category("Dates/Times"), Localizable(true)]
		public DateTime Date
		{
			get { return this.firstDate; }
			set
			{
				// Only the date part is compared and stored, so assigning the same day with
				// another time of day does nothing.
				if (this.firstDate != value.Date)
				{
					// If the pending in-place edit does not validate, the date change is dropped
					// silently.
					if (!this.ValidateEdit())
					{
						return;
					}
					if (this.m_textBoxEdit != null)
					{
						this.m_textBoxEdit.Close();
						this.m_textBoxEdit = null;
					}
					DateTime previousDate = this.firstDate;
					this.firstDate = value.Date;
					// The stored date is whatever GetStartDate returns for the requested day,
					// which need not be the day itself.
					this.firstDate = this.GetStartDate(this.firstDate);
					if (this.View == ScheduleView.DayView)
					{
						this.dates.Refresh();
					}
					else if (this.View == ScheduleView.WorkWeek)
					{
						this.CalculateDateRange();
					}
					else
					{
						// 6,048,000,000,000 is the number of 100 ns ticks in seven days. Integer
						// division truncates toward zero, so a move of 13 days forward counts as 1
						// week and a move of 13 days back counts as -1.
						int weeks = (int)((this.firstDate.Ticks - previousDate.Ticks) / 6048000000000L);
						this.scrollWeekOrigin += weeks;
						ScrollState scrollState = base.GetScrollState();
						// Setting the scroll value to the new origin keeps the scroll position and
						// firstDate in step, so ShowScrollDateTip computes a zero offset at the
						// current position.
						scrollState.SetValue(this.scrollWeekOrigin);
						this.CalculateDateRange();
					}
					if (this.View != ScheduleView.DayView)
					{
						this.UpdateScrollBar();
					}
					// With needsRelayout set, the next LayoutDayAppointments rebuilds the
					// appointment buckets instead of only re-sorting them.
					this.needsRelayout = true;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Gets a collection of DateInfo objects that represents the dates of the current month.
		///</summary>
		[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Dates/Times"), Description("Represents the collection of the dates displayed by this Schedule"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DateCollection Dates
		{
			get { return this.dates; }
		}

		/// <summary>
		/// Gets an object that represents the collection of ScheduleHourRange objects.
		/// </summary>
		[Description("Represents the collection of ScheduleHourRange objects used to format the rows in the Schedule control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ScheduleHourRangeCollection DayViewHourRanges
		{
			get { return this.dayViewHourRanges; }
		}

		/// <summary>
		/// Determines whether the specified Schedule needs to be serialized..
		/// </summary>
		public bool ShouldSerializeDates()
		{
			// When a data source is bound, dates are never written out.
			if (this.dataSource != null)
			{
				return false;
			}
			// Dates are written out only in the day view and only when they differ from a newly
			// built default collection, as judged by DateCollection.Equals.
			return this.effectiveView == ScheduleView.DayView && !this.dates.Equals(new DateCollection(this));
		}

		/// <summary>
		/// Reset the Dates to default value.
		/// </summary>
		public void ResetDates()
		{
			// This replaces the instance rather than clearing it, so the all-day panel has to be
			// handed the new collection. Any other holder of the old one keeps stale data.
			this.dates = new DateCollection(this);
			if (this.allDayPanel != null)
			{
				this.allDayPanel.SetDates(this.dates);
			}
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Determines whether the specified Schedule needs to be serialized..
		/// </summary>
		public bool ShouldSerializeDayViewHourRange()
		{
			if (this.dataSource != null)
			{
				return false;
			}
			// Same rule as for dates, but without the view check.
			return !this.dayViewHourRanges.Equals(new ScheduleHourRangeCollection(this));
		}

		/// <summary>
		/// Reset the DayViewHourRange to default value.
		/// </summary>
		public void ResetDayViewHourRange()
		{
			// Only repaints; unlike ResetDates it does not set needsRelayout.
			this.dayViewHourRanges = new ScheduleHourRangeCollection(this);
			base.Invalidate();
		}

		private void OnChildDoubleClick(object sender, EventArgs e)
		{
			// These handlers relay events from child controls so that subscribers to the Schedule
			// see them as the Schedule's own.
			this.OnDoubleClick(e);
		}

		private void OnChildMouseDown(object sender, MouseEventArgs e)
		{
			// Mouse-down is not relayed in design mode, but the other handlers relay in both
			// modes.
			if (!base.DesignMode)
			{
				Point position = Cursor.Position;
				position = base.PointToClient(position);
				// The child's coordinates are relative to the child, so new arguments are built
				// from the cursor position converted to this control's client coordinates.
				MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
				this.OnMouseDown(args);
			}
		}

		private void OnChildMouseUp(object sender, MouseEventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
			this.OnMouseUp(args);
		}

		private void OnChildDragOver(object sender, DragEventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			// Drag arguments are rebuilt in the same way, with the data, key state and effects
			// carried over.
			DragEventArgs args = new DragEventArgs(e.Data, e.KeyState, position.X, position.Y, e.AllowedEffect, e.Effect);
			this.OnDragOver(args);
		}

		private void OnChildDragDrop(object sender, DragEventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			DragEventArgs args = new DragEventArgs(e.Data, e.KeyState, position.X, position.Y, e.AllowedEffect, e.Effect);
			this.OnDragDrop(args);
		}

		private void OnChildClick(object sender, EventArgs e)
		{
			this.OnClick(e);
		}

		private void OnChildMouseMove(object sender, MouseEventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
			this.OnMouseMove(args);
		}

		private void OnChildDragLeave(object sender, EventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			// Leave is raised only when the cursor is really outside the Schedule. Moving from a
			// child onto the Schedule's own surface raises nothing.
			if (!base.ClientRectangle.Contains(position))
			{
				this.OnDragLeave(e);
			}
		}

		private void OnChildMouseLeave(object sender, EventArgs e)
		{
			Point position = Cursor.Position;
			position = base.PointToClient(position);
			if (!base.ClientRectangle.Contains(position))
			{
				this.OnMouseLeave(e);
			}
		}

		private void OnChildKeyPress(object sender, KeyPressEventArgs e)
		{
			// The same argument object is passed on, so Handled set by the Schedule's key handlers
			// is seen by the child's caller.
			this.OnKeyPress(e);
		}

		private void OnChildKeyDown(object sender, KeyEventArgs e)
		{
			this.OnKeyDown(e);
		}

		private void OnChildKeyUp(object sender, KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		/// <summary>
		/// Gets or sets the Schedule's view mode.
		///</summary>
		[DefaultValue(ScheduleView.DayView), Description("Specifies the style used to display dates in a Schedule control."), Category("Appearance")]
		public ScheduleView View
		{
			get { return this.view; }
			set
			{
				// Values that are not defined members of the enum are rejected before any state
				// changes.
				if (!Enum.IsDefined(typeof(ScheduleView), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (this.view != value)
				{
					// viewChanging stays set while the switch runs and is cleared both on the
					// cancel path and at the end.
					this.viewChanging = true;
					if (!this.ValidateEdit())
					{
						this.viewChanging = false;
						return;
					}
					base.Invalidate(true);
					// Clearing bounds means no item keeps its old-view position until the new
					// layout assigns one.
					foreach (AppointmentItem item in this.appointmentItems)
					{
						item.Bounds = Rectangle.Empty;
					}
					// effectiveView is DayView for both the day view and the work week, so this
					// branch handles leaving either one.
					if (this.effectiveView == ScheduleView.DayView)
					{
						if (this.allDayPanel != null)
						{
							this.SubscribeScheduleEvents(this.allDayPanel, true);
							this.allDayPanel.Dispose();
							this.allDayPanel = null;
							base.Controls.Remove(this.allDayPanel);
							this.UpdateAllDayArea();
						}
						// Week and month views need the appointment list in AppointmentComparer
						// order.
						this.appointments.innerItems.Sort(new AppointmentComparer());
						// The selection collapses to the date part of its start.
						DateTime startDate = this.m_selectedDateRange.Start.Date;
						this.selectionAnchor = startDate;
						this.selectionFocus = startDate;
						if (value == ScheduleView.WeekView || value == ScheduleView.MonthView)
						{
							// The end is rounded up to the midnight after the last covered day.
							// One tick is removed first, so an end exactly at midnight stays
							// there: 09:00–10:30 becomes that whole day, and a range ending at
							// 00:00 of the next day is unchanged.
							this.SetSelectedRange(new DateRange(startDate, this.m_selectedDateRange.End.AddTicks(-1).Date.AddDays(1.0)));
						}
						else
						{
							// Switching between the day view and the work week keeps the
							// selection's time of day.
							this.selectionAnchor = this.selectionAnchor.Add(this.m_selectedDateRange.Start.TimeOfDay);
							this.selectionFocus = this.selectionAnchor;
						}
					}
					else
					{
						// Entering a day-type view clamps firstDate to the minDate..maxDate range.
						if (this.firstDate < this.minDate.Date)
						{
							this.firstDate = this.minDate.Date;
						}
						if (this.firstDate > this.maxDate.Date)
						{
							this.firstDate = this.maxDate.Date;
						}
						this.appointments.innerItems.Sort(new AppointmentStartComparer());
						// The selection becomes one row at the work start time. For example, a
						// 08:00 start with a 30-minute interval gives 08:00–08:30.
						DateTime startTime = this.m_selectedDateRange.Start.Date.Add(this.workStartTime);
						this.selectionAnchor = startTime;
						this.selectionFocus = startTime;
						this.SetSelectedRange(new DateRange(startTime, startTime.AddMinutes(this.minuteInterval)));
					}
					this.CalculateColumns();
					if (value == ScheduleView.DayView || value == ScheduleView.WeekView)
					{
						this.dates.Refresh();
					}
					// A work week is stored in view, while effectiveView stays DayView and
					// isWorkWeek marks the difference. SetWeekDates then fills the dates for the
					// week of firstDate.
					if (value == ScheduleView.WorkWeek)
					{
						this.isWorkWeek = true;
						value = ScheduleView.DayView;
						this.view = ScheduleView.WorkWeek;
						this.needsRelayout = true;
						this.m_datesChanged = true;
						this.effectiveView = value;
						this.SetWeekDates(this.firstDate);
					}
					else
					{
						this.isWorkWeek = false;
						this.view = value;
					}
					this.effectiveView = value;
					// ViewChanged is raised before UpdateView and the layout run, so handlers see
					// the new View but the old layout.
					this.OnViewChanged(new EventArgs());
					this.needsRelayout = true;
					this.UpdateView();
					this.InvalidateLayout();
					this.UpdateScrollBar();
					this.viewChanging = false;
				}
			}
		}

		internal void InvalidateControl()
		{
			base.Invalidate();
		}

		/// <summary>
		/// Puts a short appointment into the first slot column, starting at slots, whose rows are
		/// free for its time span, adding a new empty column at the end when every existing one is
		/// taken. A new column has no occupied rows, so CanPlace accepts the appointment there and
		/// the recursion stops. appointmentColumns is only valid while LayoutDayAppointments runs.
		/// </summary>
		private void PlaceAppointment(ScheduleAppointment[] slots, ScheduleAppointment appointment, DateTime day, ScheduleColumn column)
		{
			int duration = (int)appointment.GetDuration(day).TotalMinutes;
			int startOffset = (int)appointment.GetStartOffset(day).TotalMinutes;
			// The row count includes the offset within the first row. With a 30-minute interval, a
			// 40-minute appointment starting at 09:10 has offset 550: 550 % 30 = 10, (10 + 40) /
			// 30 = 1, and the remainder of 20 adds one row, giving 2 rows starting at row 550 / 30
			// = 18.
			int rowCount = (startOffset % this.minuteInterval + duration) / this.minuteInterval;
			if ((startOffset % this.minuteInterval + duration) % this.minuteInterval != 0)
			{
				rowCount++;
			}
			// A zero-length appointment still takes one row.
			if (rowCount == 0)
			{
				rowCount++;
			}
			int startRow = startOffset / this.minuteInterval;
			int top = this.topAreaHeight;
			if (this.allDayPanel != null)
			{
				// The grid starts below the all-day panel when there is one.
				top = this.allDayPanel.Bottom;
			}
			int row;
			if (this.CanPlace(slots, appointment, day))
			{
				for (row = startRow; row < startRow + rowCount; row++)
				{
					slots.SetValue(appointment, row);
				}
				appointment.LayoutColumn = this.appointmentColumns.IndexOf(slots);
				// The pixel top is shifted up by the rows scrolled out of view. For example, row
				// 18 with 20 px rows, a top of 60 and a scroll of 16 rows gives 18*20 + 60 - 320 =
				// 100.
				appointment.LayoutTop = startRow * this.rowHeight + top - this.dayViewScroll.GetPosition() * this.rowHeight;
				appointment.LayoutHeight = rowCount * this.rowHeight;
				this.AddDayViewItem(appointment, day, startRow, rowCount, column);
				return;
			}
			int index = this.appointmentColumns.IndexOf(slots);
			ScheduleAppointment[] nextSlots;
			if (index == this.appointmentColumns.Count - 1)
			{
				nextSlots = new ScheduleAppointment[slots.Length];
				this.appointmentColumns.Add(nextSlots);
				this.PlaceAppointment(nextSlots, appointment, day, column);
				return;
			}
			this.PlaceAppointment((ScheduleAppointment[])this.appointmentColumns[index + 1], appointment, day, column);
		}

		/// <summary>
		/// Sort all the appointments in this Schedule.
		/// </summary>
		internal void SortAppointments()
		{
			// Outside the day view only the last column's day list is sorted, by start time. In
			// the day view every bucket is re-sorted with AppointmentComparer.
			if (this.effectiveView != ScheduleView.DayView)
			{
				this.dayAppointments.Sort(new AppointmentStartComparer());
				return;
			}
			foreach (AppointmentBucket bucket in this.appointmentBuckets)
			{
				bucket.GetAppointments().Sort(new AppointmentComparer());
			}
		}

		/// <summary>
		/// Lays out the appointments of the day view.
		/// </summary>
		private void LayoutDayAppointments()
		{
			// Any exception in the layout is swallowed. The layout then stops where it failed and
			// layoutPending is left unchanged.
			try
			{
				// Each slot column holds one entry per row of a 24-hour day, at (int)interval rows
				// per hour.
				int slotCount = (int)this.interval * 24;
				bool hiddenBelow = false;
				bool hiddenAbove = false;
				// needsRelayout forces the buckets to be rebuilt and then clears the flag.
				// Otherwise the existing buckets are only re-sorted.
				if (this.needsRelayout)
				{
					this.RebuildAppointmentBuckets();
					this.needsRelayout = false;
				}
				else
				{
					this.SortAppointments();
				}
				// Clearing items has its own empty catch, so a failure there does not stop the
				// rest of the layout.
				try
				{
					foreach (AppointmentItem item in this.appointmentItems)
					{
						item.Bounds = Rectangle.Empty;
						item.ResetLayout();
					}
				}
				catch
				{
				}
				ArrayList dayList;
				ScheduleAppointment appointment;
				int left;
				int width;
				int lastColumn;
				int columnIndex;
				int columnWidth;
				Rectangle bounds;
				{
					// area is the client area below the top area; items are later clipped to it.
					Rectangle area = base.ClientRectangle;
					area.Y += this.topAreaHeight;
					area.Height -= this.topAreaHeight;
					foreach (ScheduleColumn column in this.columns)
					{
						// Every schedule column starts with its own single empty slot column, so
						// overlap is counted separately for each column.
						this.appointmentColumns = new ArrayList();
						this.slotColumn = new ScheduleAppointment[slotCount];
						this.appointmentColumns.Add(this.slotColumn);
						// When appointments are grouped, the bucket is keyed by date and owner.
						// Otherwise it is keyed by the current owner if one is set, or by the date
						// alone.
						if (this.GroupAppointments)
						{
							dayList = this.appointmentBuckets.Find(column.GetDate(), column.GetOwner()).GetAppointments();
						}
						else
						{
							if (this.CurrentOwner == null)
							{
								dayList = this.appointmentBuckets.Find(column.GetDate()).GetAppointments();
							}
							else
							{
								dayList = this.appointmentBuckets.Find(column.GetDate(), this.CurrentOwner).GetAppointments();
							}
						}
						// After the loop, dayAppointments holds the list of the last column
						// processed, which is the list SortAppointments sorts outside the day
						// view.
						this.dayAppointments = dayList;
						foreach (ScheduleAppointment dayAppointment in dayList)
						{
							// Appointments of 24 hours or more are skipped here;
							// LayoutAllDayAppointments places them.
							if (dayAppointment.Duration.TotalHours < 24.0)
							{
								this.PlaceAppointment(this.slotColumn, dayAppointment, column.GetDate(), column);
							}
						}
						foreach (AppointmentItem item in this.appointmentItems)
						{
							// Owners are matched by reference, so an item shows only in the column
							// of its exact owner object.
							if (item.Date == column.GetDate() && object.ReferenceEquals(item.GetOwner(), column.GetOwner()))
							{
								appointment = item.GetAppointment();
								left = 0;
								width = 0;
								lastColumn = appointment.LayoutColumn;
								// The item widens to the right across the following slot columns
								// while its rows are free there. For example, with three slot
								// columns, an item in column 0, column 1 free and column 2 taken
								// gets lastColumn 1 and spans two of the three.
								for (columnIndex = appointment.LayoutColumn + 1; columnIndex < this.appointmentColumns.Count; columnIndex++)
								{
									if (!this.CanPlace((ScheduleAppointment[])this.appointmentColumns[columnIndex], appointment, column.GetDate()))
									{
										break;
									}
									lastColumn = columnIndex;
								}
								width = column.Bounds.Width + 5;
								left = column.Bounds.Left - 5;
								// The column width, plus a 5 px overlap, is split evenly with a 10
								// px minimum. For example, a 195 px column with four slot columns
								// gives 200 / 4 = 50. An item spanning slot columns 1–2 is then 95
								// px wide and starts 45 px right of the column's left edge.
								columnWidth = width / this.appointmentColumns.Count;
								if (columnWidth < 10)
								{
									columnWidth = 10;
								}
								width = columnWidth * (lastColumn - appointment.LayoutColumn + 1) - 5;
								left += columnWidth * appointment.LayoutColumn;
								bounds = new Rectangle(left, appointment.LayoutTop, width, appointment.LayoutHeight);
								// TopVisible is false when the item's top has scrolled above the
								// grid.
								if (appointment.LayoutTop < this.topAreaHeight + base.ClientRectangle.Top)
								{
									item.TopVisible = false;
								}
								else
								{
									item.TopVisible = true;
								}
								bounds = Rectangle.Intersect(area, bounds);
								// If the forced minimum width pushes the clipped item past the
								// column's right edge, the item is hidden.
								if (bounds.Right <= column.Bounds.Right)
								{
									item.Bounds = bounds;
								}
								else
								{
									item.Bounds = Rectangle.Empty;
								}
								if (width > 0 && appointment.LayoutHeight > 0)
								{
									// These flags drive the scroll indicators. An item counts as
									// hidden below when its top is at or past the client bottom,
									// and as hidden above when its bottom is within 5 px of the
									// grid top.
									if (appointment.LayoutTop >= this.GetClientBottom())
									{
										hiddenBelow = true;
									}
									else if (appointment.LayoutTop + appointment.LayoutHeight <= this.topAreaHeight + 5 + base.ClientRectangle.Top)
									{
										hiddenAbove = true;
									}
								}
								column.SetOverlapCount(this.appointmentColumns.Count);
							}
						}
					}
					if (hiddenAbove)
					{
						// The indicator labels sit in a 20×8 strip just left of the columns: at
						// the grid top for hidden-above, and 9 px above the client bottom for
						// hidden-below.
						this.AddHiddenLabel(this.dates[0], 1, new Rectangle(this.columnsLeft - 24, this.topAreaHeight + 2, 20, 8), HiddenAppointmentMode.Manual);
					}
					if (hiddenBelow)
					{
						this.AddHiddenLabel(this.dates[0], -1, new Rectangle(this.columnsLeft - 24, this.GetClientBottom() - 9, 20, 8), HiddenAppointmentMode.Manual);
					}
					this.PositionHiddenButtons();
					this.UpdateVerticalScroll(0);
					this.CalculateColumns();
					this.appointment_item_index = 0;
					// In the second pass, only items starting right of the time ruler are laid
					// out. Their bottoms are clipped to the grid, with BottomVisible false when a
					// bottom is cut, and any item extending past the client's right edge is
					// emptied.
					foreach (AppointmentItem item in this.appointmentItems)
					{
						if (item.Bounds.Left > this.columnsLeft - 6)
						{
							item.UpdateLayout();
							if (item.Bounds.Bottom > area.Bottom)
							{
								item.Bounds.Height = area.Bottom - item.Bounds.Top;
								item.BottomVisible = false;
							}
							else
							{
								item.BottomVisible = true;
							}
							item.IsLaidOut = true;
						}
						else
						{
							item.Bounds = Rectangle.Empty;
						}
						if (item.Bounds.Right > base.ClientRectangle.Right)
						{
							item.Bounds = Rectangle.Empty;
						}
					}
					// The slot columns are dropped, so CanPlace results from outside a layout run
					// do not reflect this pass.
					this.appointmentColumns = null;
					if (this.allDayPanel != null)
					{
						this.allDayPanel.BringToFront();
					}
					// layoutPending is cleared only when the whole layout completes.
					this.layoutPending = false;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shows the buttons of the columns that hide all-day appointments.
		/// </summary>
		private void ShowHiddenAllDayButtons()
		{
			// A 20×8 label goes into the bottom-right corner of each column that has hidden
			// all-day appointments, 21 px from its right edge and 9 px above its bottom.
			foreach (ScheduleColumn column in this.columns)
			{
				if (column.HasHiddenAppointments())
				{
					this.AddHiddenLabel(column.GetDateInfo(), -1, new Rectangle(column.Bounds.Right - 21, column.Bounds.Bottom - 9, 20, 8), this.hiddenAppointmentMode);
				}
			}
			this.CalculateColumns();
			this.appointment_item_index = 0;
		}

		/// <summary>
		/// Moves down in steps of rowHeight + 4 until the point (x, y) lies in no all-day item, and
		/// returns the first free y. For example, 16 px rows give steps of 20 px.
		/// </summary>
		private int FindFreeAllDayTop(int x, int y)
		{
			foreach (AppointmentItem item in this.allDayItems)
			{
				if (item.Bounds.Contains(x, y))
				{
					y += this.rowHeight + 4;
					return this.FindFreeAllDayTop(x, y);
				}
			}
			return y;
		}

		/// <summary>
		/// Gets or sets a value that indicates how the background color of each hour will be draw.
		///</summary>
		[DefaultValue(HourEvenOdd.None), Category("Appearance"), Description("The mode of the alternating backcolor on day view")]
		public HourEvenOdd HourEvenOdd
		{
			// Changing this only repaints; the layout is not redone.
			get { return this.hourEvenOdd; }
			set
			{
				if (!Enum.IsDefined(typeof(HourEvenOdd), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (this.hourEvenOdd != value)
				{
					this.hourEvenOdd = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Sets the bounds of one banner piece, for the first column on or after fromDate that the
		/// appointment still covers, then recursively places the next piece from the following day.
		/// left starts shifted by the columns scrolled off to the left, so those columns get
		/// negative positions. Columns of other owners still advance left.
		/// </summary>
		private void PlaceAllDayItem(AppointmentItem item, DateTime fromDate)
		{
			int columnWidth = this.allDayPanel.ColumnWidth;
			int width = 0;
			int left = this.columnsLeft - this.firstVisibleColumn * columnWidth;
			ScheduleAppointment appointment = item.GetAppointment();
			DateTime endTime = appointment.EndTime;
			bool startsHere = false;
			bool endsHere = false;
			DateTime columnDate;
			AppointmentItem nextItem;
			foreach (ScheduleColumn column in this.columns)
			{
				if (column.GetOwner() == null || column.GetOwner().Matches(appointment.Owner))
				{
					columnDate = column.GetDate();
					if (columnDate == appointment.StartTime.Date)
					{
						startsHere = true;
					}
					else
					{
						startsHere = false;
					}
					// The end falls on this column when it lies between the column's midnight and
					// the next one, inclusive. An appointment ending exactly at 00:00 of day D+1
					// therefore counts as ending in column D.
					if (columnDate <= endTime && columnDate.AddDays(1.0) >= endTime)
					{
						endsHere = true;
					}
					else
					{
						endsHere = false;
					}
					if (fromDate <= columnDate && appointment.EndTime > columnDate)
					{
						width += columnWidth;
						if (width <= 0)
						{
							continue;
						}
						this.SetAllDayItemBounds(item, width, startsHere, endsHere, left);
						nextItem = this.GetNextAllDayItem(appointment);
						if (nextItem != null)
						{
							// The chain of pieces stops at the last displayed date or at the
							// appointment's display end date, whichever comes first.
							if (column.GetDate() < this.dates[this.dates.Count - 1].Date && column.GetDate() < appointment.displayEnd.Date)
							{
								this.PlaceAllDayItem(nextItem, column.GetDate().AddDays(1.0));
							}
						}
						return;
					}
					left += columnWidth;
				}
				else
				{
					left += columnWidth;
				}
			}
		}

		/// <summary>
		/// Uses the same row calculation as PlaceAppointment. It returns true when no row in the
		/// span is already taken.
		/// </summary>
		internal bool CanPlace(ScheduleAppointment[] slots, ScheduleAppointment appointment, DateTime day)
		{
			int duration = (int)appointment.GetDuration(day).TotalMinutes;
			int startOffset = (int)appointment.GetStartOffset(day).TotalMinutes;
			int rowCount = (startOffset % this.minuteInterval + duration) / this.minuteInterval;
			if ((startOffset % this.minuteInterval + duration) % this.minuteInterval != 0)
			{
				rowCount++;
			}
			else if (rowCount == 0)
			{
				rowCount++;
			}
			int startRow = startOffset / this.minuteInterval;
			// The span is cut at the end of the slot array. For example, with 48 slots, a start
			// row of 46 and 4 rows, only rows 46 and 47 are checked.
			if (rowCount + startRow > slots.Length)
			{
				rowCount = slots.Length - startRow;
			}
			int row;
			for (row = startRow; row < startRow + rowCount; row++)
			{
				if (slots[row] != null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Converts the specified <paramref name="day">DayOfWeek</paramref> value to ScheduleDayOfWeek.
		/// </summary>
		/// <returns>ScheduleDayOfWeek that represents a day of week.</returns>
		internal ScheduleDayOfWeek ToScheduleDayOfWeek(DayOfWeek day)
		{
			// Any value not listed, Sunday included, maps to Sunday.
			switch (day)
			{
				case DayOfWeek.Monday:
					return ScheduleDayOfWeek.Monday;
				case DayOfWeek.Tuesday:
					return ScheduleDayOfWeek.Tuesday;
				case DayOfWeek.Wednesday:
					return ScheduleDayOfWeek.Wednesday;
				case DayOfWeek.Thursday:
					return ScheduleDayOfWeek.Thursday;
				case DayOfWeek.Friday:
					return ScheduleDayOfWeek.Friday;
				case DayOfWeek.Saturday:
					return ScheduleDayOfWeek.Saturday;
				default:
					return ScheduleDayOfWeek.Sunday;
			}
		}

		/// <summary>
		/// Converts the specified <paramref name="day">DayOfWeek</paramref> value to an integer.
		/// </summary>
		/// <returns>an integer number.</returns>
		internal int GetDayNumber(DayOfWeek day)
		{
			// Sunday is 1 and Saturday is 7, so defined values give (int)day + 1.
			switch (day)
			{
				case DayOfWeek.Monday:
					return 2;
				case DayOfWeek.Tuesday:
					return 3;
				case DayOfWeek.Wednesday:
					return 4;
				case DayOfWeek.Thursday:
					return 5;
				case DayOfWeek.Friday:
					return 6;
				case DayOfWeek.Saturday:
					return 7;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Converts the specified <paramref name="day">ScheduleDayOfWeek</paramref> value to an integer.
		/// </summary>
		/// <returns>An integer number that represents the day index.</returns>
		internal int GetDayNumber(ScheduleDayOfWeek day)
		{
			// Uses the same numbering as the DayOfWeek overload.
			switch (day)
			{
				case ScheduleDayOfWeek.Monday:
					return 2;
				case ScheduleDayOfWeek.Tuesday:
					return 3;
				case ScheduleDayOfWeek.Wednesday:
					return 4;
				case ScheduleDayOfWeek.Thursday:
					return 5;
				case ScheduleDayOfWeek.Friday:
					return 6;
				case ScheduleDayOfWeek.Saturday:
					return 7;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Works like FindFreeAllDayTop but over the grid items, testing one pixel below y.
		/// </summary>
		private int FindFreeTop(int x, int y)
		{
			foreach (AppointmentItem item in this.appointmentItems)
			{
				if (item.Bounds.Contains(x, y + 1))
				{
					y += this.rowHeight + 4;
					return this.FindFreeTop(x, y);
				}
			}
			return y;
		}

		/// <summary>
		/// Gets or sets a cutom format string for the date in a Schedule header.
		///</summary>
		[DefaultValue(""), Description("Indicates the custom date-time format string for the header in the Schedule")]
		public string CustomDateFormat
		{
			get { return this.customDateFormat; }
			set
			{
				// The comparison is ordinal string equality, so null and the empty string count as
				// different values.
				if (this.customDateFormat != value)
				{
					this.customDateFormat = value;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Lays out the all-day appointments.
		/// </summary>
		private bool LayoutAllDayAppointments()
		{
			// Returns true only when the top area had to grow and the all-day panel exists, after
			// resizing the panel and redrawing the top area.
			if (this.allDayPanel != null)
			{
				this.allDayPanel.ItemsLaidOut = false;
			}
			foreach (AppointmentItem item in this.allDayItems)
			{
				item.IsLaidOut = false;
				item.Bounds = Rectangle.Empty;
				item.ResetLayout();
			}
			AppointmentItem allDayItem;
			{
				DateRange range;
				if (this.needsRelayout)
				{
					// On a relayout, the appointments are fetched again for the range from the
					// first to the last column date. When appointments are not grouped and there
					// is a current owner, they are filtered by currentOwnerValue.
					range = new DateRange(this.columns.GetAt(0).GetDate(), this.columns.GetAt(this.columns.Count - 1).GetDate());
					if (!this.GroupAppointments && this.CurrentOwner != null)
					{
						this.allDayAppointments = this.appointments.GetRange(range, false, this.currentOwnerValue);
					}
					else
					{
						this.allDayAppointments = this.appointments.GetRange(range, false);
					}
				}
				else
				{
					this.allDayAppointments.Sort(new AppointmentComparer());
				}
				foreach (ScheduleAppointment appointment in this.allDayAppointments)
				{
					// Only appointments of 24 hours or more become banners; shorter ones stay in
					// the grid.
					if (appointment.Duration.TotalHours >= 24.0)
					{
						allDayItem = this.GetNextAllDayItem(appointment);
						if (allDayItem != null)
						{
							this.PlaceAllDayItem(allDayItem);
							// A banner starting left of the column area or beyond the client's
							// right edge is hidden.
							if (allDayItem.Bounds.Left < this.columnsLeft || allDayItem.Bounds.Left > base.ClientRectangle.Right)
							{
								allDayItem.Bounds = Rectangle.Empty;
							}
							if (this.allDayPanel != null)
							{
								this.allDayPanel.Invalidate();
							}
						}
					}
				}
				this.UpdateAllDayArea();
				this.banner_item_index = 0;
				int requiredHeight = this.GetAllDayAreaHeight() + 2;
				// The top area only grows here. For example, a required height of 82 px raises 60
				// to 82, while a requirement of 40 leaves 60 unchanged.
				if (this.topAreaHeight < requiredHeight)
				{
					this.topAreaHeight = requiredHeight;
					if (this.allDayPanel != null)
					{
						this.allDayPanel.Height = this.topAreaHeight;
						this.RedrawTopArea(null);
						return true;
					}
					base.Invalidate();
				}
				else if (this.allDayPanel != null)
				{
					// The panel is updated only when it has a nonzero size.
					if (this.allDayPanel.Bounds.Size != Size.Empty)
					{
						this.allDayPanel.Update();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="Janus.Windows.Schedule.AlphaMode"/> used in format styles with <b>AlphaMode</b> property empty.
		///</summary>
        [DefaultValue(AlphaMode.Opaque), Description("Determines the default AlphaMode used in format styles with AlphaMode empty.")]
		public AlphaMode DefaultAlphaMode
		{
			get { return this.defaultAlphaMode; }
			set
			{
				if (!Enum.IsDefined(typeof(AlphaMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				// AlphaMode.Empty passes the IsDefined check but is refused, because this default
				// is what format styles with an empty AlphaMode fall back to.
				if (value == AlphaMode.Empty)
				{
					throw new InvalidOperationException("_");
				}
				if (this.defaultAlphaMode != value)
				{
					this.defaultAlphaMode = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="Janus.Windows.Schedule.AlphaMode"/> used in format styles with <b>BackColorAlphaMode</b> empty.
		///</summary>
		[DefaultValue(AlphaMode.Empty), Description("Represents the default BackColorAlphaMode used in format styles with BackColorAlphaMode empty."), Category("Format Styles")]
		public AlphaMode DefaultBackColorAlphaMode
		{
			get { return this.defaultBackColorAlphaMode; }
			set
			{
				// Unlike DefaultAlphaMode, this accepts Empty, which is also its default value.
				if (!Enum.IsDefined(typeof(AlphaMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.defaultBackColorAlphaMode)
				{
					this.defaultBackColorAlphaMode = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="Janus.Windows.Schedule.AlphaMode"/> used in format styles with <b>ForeColorAlphaMode</b> empty.
		///</summary>
		[Category("Format Styles"), DefaultValue(AlphaMode.Empty), Description("Represents the default ForeColorAlphaMode used in format styles with ForeColorAlphaMode empty.")]
		public AlphaMode DefaultForeColorAlphaMode
		{
			get { return this.defaultForeColorAlphaMode; }
			set
			{
				if (!Enum.IsDefined(typeof(AlphaMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.defaultForeColorAlphaMode)
				{
					this.defaultForeColorAlphaMode = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default alpha level used in format styles with <b>Alpha</b> property empty.
		///</summary>
		[DefaultValue(255), Description("Determines the default alpha level used in format styles with Alpha property empty.")]
		public int DefaultAlpha
		{
			get { return this.defaultAlpha; }
			set
			{
				// Valid values are 0 to 255, inclusive.
				if (value < 0 || value > 255)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (this.defaultAlpha != value)
				{
					this.defaultAlpha = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the control accepts TAB key input character.
		///</summary>
		[DefaultValue(true), Description("Indicates whether the Tab key is handled by the control to select items.")]
		public bool AcceptsTab
		{
			get { return this.acceptsTab; }
			// A change takes effect without a repaint.
			set { this.acceptsTab = value; }
		}

		/// <summary>
		/// Draws the background and the watermark image.
		/// </summary>
		internal void DrawBackground(Graphics graphics, Rectangle bounds, Rectangle imageBounds, Image image, Rectangle clip)
		{
			// The back color is painted only where the clip meets bounds. Images are drawn only
			// where the clip meets imageBounds, and each step returns early when its overlap is
			// empty.
			Rectangle visible = Rectangle.Intersect(clip, bounds);
			if (visible.Width == 0 || visible.Height == 0)
			{
				return;
			}
			Brush brush = new SolidBrush(this.BackColor);
			graphics.FillRectangle(brush, visible);
			brush.Dispose();
			brush = null;
			visible = Rectangle.Intersect(clip, imageBounds);
			if (visible.Width == 0 || visible.Height == 0)
			{
				return;
			}
			if (image != null)
			{
				// Drawing modes other than Centered, Stretched and Tiled draw no background image.
				switch (this.backgroundImageDrawMode)
				{
					case ImageDrawMode.Centered:
					{
						ImageDrawing.DrawCentered(graphics, image, imageBounds, visible);
						break;
					}
					case ImageDrawMode.Stretched:
					{
						ImageDrawing.DrawStretched(graphics, image, imageBounds, visible);
						break;
					}
					case ImageDrawMode.Tiled:
					{
						ImageDrawing.DrawTiled(graphics, image, imageBounds, visible);
						break;
					}
				}
			}
			// The getter creates the watermark object on first use, so the field is set by the
			// time it is drawn.
			if (this.WatermarkImage.Image != null)
			{
				this.watermarkImage.Draw(graphics, imageBounds);
			}
		}

		/// <summary>
		/// Sets the way of drawing of the background image in the control.
		///</summary>
		[Description("Indicates how to draw a watermark image in the background."), TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ScheduleWatermarkImage WatermarkImage
		{
			get
			{
				// Created on first access, so callers never see null.
				if (this.watermarkImage == null)
				{
					this.watermarkImage = new ScheduleWatermarkImage(this);
				}
				return this.watermarkImage;
			}
		}

		/// <summary>
		/// Determines whether the specified Schedule needs to be serialized..
		/// </summary>
		public bool ShouldSerializeWatermarkImage()
		{
			// Reads the field rather than the property, so no watermark object is created just to
			// answer. None existing means nothing was set.
			if (this.watermarkImage == null)
			{
				return false;
			}
			return this.watermarkImage.ShouldSerialize();
		}

		#endregion
	}
}
