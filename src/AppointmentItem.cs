using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// One appointment as shown on one day or one cell: its bounds, look and mouse state. The Schedule lays items out,
	/// paints them and reuses them from its pools.
	/// </summary>
	internal class AppointmentItem
	{
		private Schedule schedule;
		private ScheduleAppointment appointment;
		private ScheduleAppointmentOwner owner;
		private ScheduleView view;
		private DateTime date;
		private bool banner;
		private bool inUse = true;
		private int minutesPerRow;
		private TimeSpan startOffset;
		private TimeSpan endOffset;
		private AppointmentState state;

		/// <summary>
		/// The item's rectangle in the Schedule's coordinates; empty when it is not shown.
		/// </summary>
		public Rectangle Bounds;

		/// <summary>
		/// Whether the item's top (or, for a day's piece of a longer appointment, its start) is shown.
		/// </summary>
		internal bool TopVisible = true;

		/// <summary>
		/// Whether the item's bottom (or its end) is shown.
		/// </summary>
		internal bool BottomVisible = true;

		/// <summary>
		/// Whether the item has been laid out in the current pass.
		/// </summary>
		internal bool IsLaidOut;

		/// <summary>
		/// The font, and the colours that override the defaults (Empty for none).
		/// </summary>
		internal Font Font;
		internal Color BackColor = Color.Empty;
		internal Color ForeColor = Color.Empty;

		/// <summary>
		/// Whether the times are written before the text, whether the appointment lasts a day or more, and whether the item sits in a week or month cell.
		/// </summary>
		internal bool ShowTimes;
		internal bool IsMultiDay;
		internal bool InMonthCell;

		/// <summary>
		/// Whether the left button went down on this item and has not come up yet.
		/// </summary>
		internal bool MouseDown;

		/// <summary>
		/// Creates an item for an appointment on a date.
		/// </summary>
		internal AppointmentItem(ScheduleAppointment appointment, int itemHeight, int rowsPerHour, bool banner, ScheduleView view, DateTime date, Schedule schedule)
		{
			this.appointment = appointment;
			this.Bounds.Height = itemHeight;
			this.minutesPerRow = 60 / rowsPerHour;
			this.banner = banner;
			this.view = view;
			this.date = date;
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the date the item shows the appointment on.
		/// </summary>
		internal DateTime Date
		{
			get { return this.date; }
			set { this.date = value; }
		}

		/// <summary>
		/// Gets the appointment shown.
		/// </summary>
		internal ScheduleAppointment Appointment
		{
			get { return this.appointment; }
		}

		internal ScheduleAppointment GetAppointment()
		{
			return this.appointment;
		}

		internal void SetAppointment(ScheduleAppointment appointment)
		{
			this.appointment = appointment;
		}

		internal ScheduleAppointmentOwner GetOwner()
		{
			return this.owner;
		}

		internal void SetOwner(ScheduleAppointmentOwner owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Sets the top, the width and the height of the item's rectangle.
		/// </summary>
		internal int Top
		{
			set { this.Bounds.Y = value; }
		}

		internal int Width
		{
			set { this.Bounds.Width = value; }
		}

		internal int ItemHeight
		{
			set { this.Bounds.Height = value; }
		}

		/// <summary>
		/// Gets whether the item is painted as selected.
		/// </summary>
		internal bool IsFocused
		{
			get { return this.state == AppointmentState.Focus; }
		}

		/// <summary>
		/// Gets whether the item is a banner across days.
		/// </summary>
		internal bool IsBanner
		{
			get { return this.banner; }
		}

		/// <summary>
		/// Gets whether the item holds an appointment of the current layout pass.
		/// </summary>
		internal bool IsInUse()
		{
			return this.inUse;
		}

		/// <summary>
		/// Takes the item out of the current layout until it is used again.
		/// </summary>
		internal void ResetLayout()
		{
			this.inUse = false;
			this.date = DateTime.MinValue;
			this.TopVisible = true;
			this.BottomVisible = true;
		}

		/// <summary>
		/// Marks the item as laid out in its final bounds.
		/// </summary>
		internal void UpdateLayout()
		{
			this.inUse = true;
		}

		internal void SetState(AppointmentState state)
		{
			this.state = state;
		}

		/// <summary>
		/// Sets the minutes each row of the day view spans.
		/// </summary>
		internal void SetSlotsPerHour(int minutesPerRow)
		{
			this.minutesPerRow = minutesPerRow;
		}

		internal void SetVisible(bool visible)
		{
			this.inUse = visible;
		}

		internal void SetNeedsPaint(bool needsPaint)
		{
		}

		internal void SetDragging(bool dragging)
		{
		}

		internal void SetSizing(bool sizing)
		{
		}

		internal void SetView(ScheduleView view)
		{
			this.view = view;
		}

		internal void SetStartOffset(TimeSpan offset)
		{
			this.startOffset = offset;
		}

		internal void SetEndOffset(TimeSpan offset)
		{
			this.endOffset = offset;
		}

		/// <summary>
		/// Sets whether the item may be dragged and edited; the Schedule checks its own settings when the mouse acts.
		/// </summary>
		internal AllowAppointmentDrag AllowAppointmentDrag
		{
			set { }
		}

		internal bool AllowAppointmentEdit
		{
			set { }
		}

		/// <summary>
		/// Tells which edge of the item a point is on: ResizeLeft for the start edge, ResizeRight for the end edge,
		/// Move elsewhere; the start and end edges are the top and bottom in day view, the left and right otherwise.
		/// </summary>
		internal DragType HitTest(Point point)
		{
			if (this.view == ScheduleView.DayView && !this.banner)
			{
				if (point.Y < this.Bounds.Top + 4 && this.TopVisible)
				{
					return DragType.ResizeLeft;
				}
				if (point.Y >= this.Bounds.Bottom - 4 && this.BottomVisible)
				{
					return DragType.ResizeRight;
				}
				return DragType.Move;
			}
			if (point.X < this.Bounds.Left + 4)
			{
				return DragType.ResizeLeft;
			}
			if (point.X >= this.Bounds.Right - 4)
			{
				return DragType.ResizeRight;
			}
			return DragType.Move;
		}

		internal void OnMouseDown(MouseEventArgs e)
		{
			this.schedule.OnItemMouseDown(this, e);
		}

		internal void OnMouseMove(MouseEventArgs e)
		{
			this.schedule.OnItemMouseMove(this, e);
		}

		internal void OnMouseLeave(EventArgs e)
		{
			this.MouseDown = false;
		}
	}
}
