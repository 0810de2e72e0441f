using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;

namespace Janus.Windows.Schedule
{
	using JNSAT = ScrollState;
	using JNSZ = ScheduleColumn;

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
			WatermarkImage.Reset();
		}

		[Category("Appearance")]
		[DefaultValue(ImageDrawMode.Stretched)]
		[Description("Specifies how the background image of the Schedule is drawn")]
		public ImageDrawMode BackgroundImageDrawMode
		{
			get
			{
				return wt;
			}
			set
			{
				if (!Enum.IsDefined(typeof(ImageDrawMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != wt)
				{
					wt = value;
					Invalidate(wu);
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
			int firstDay = a(FirstDayOfWeek);
			firstDay--;
			int dayOfWeek = (int)date.DayOfWeek;
			int offset;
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
				offset = 7 - (firstDay - dayOfWeek);
			}
			date = date.Date.AddDays(-offset);
			DateTime end = date.AddDays(7);
			vy.a();
			for (; date < end; date = date.AddDays(1))
			{
				if ((a(date.DayOfWeek) & wy) != 0 && !vy.Contains(date.Date))
				{
					vy.a(date);
				}
			}
			zd = true;
			OnDatesChanged(EventArgs.Empty);
		}

		private bool AreAllDatesWorkDays()
		{
			if (wb == ScheduleView.DayView)
			{
				foreach (DateTime date in vy)
				{
					if ((a(date.DayOfWeek) & wy) == 0)
					{
						return false;
					}
				}
			}
			return wb == ScheduleView.DayView;
		}

		public bool IsValidRange()
		{
			if (vy.Count == 0)
			{
				return false;
			}
			DateTime previous = vy[0];
			for (int index = 1; index < vy.Count; index++)
			{
				if (vy[index] != previous.AddDays(1))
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
				if (vy.Count > 0)
				{
					return new DateRange(vy[0], vy[vy.Count - 1]);
				}
				return new DateRange(DateTime.MinValue, DateTime.MinValue);
			}
		}

		internal Font ScheduleFont
		{
			get
			{
				return ww;
			}
			set
			{
				if (ww != value)
				{
					ww = value;
					if (wb == ScheduleView.DayView)
					{
						ai();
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
				if (wx == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return wx;
			}
			set
			{
				if (wx != value)
				{
					wx = value;
					UpdateRowHeight();
					if (wb == ScheduleView.MonthView)
					{
						ai();
					}
				}
			}
		}

		public bool ShouldSerializeMonthFont()
		{
			return wx != null;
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
				return wy;
			}
			set
			{
				if (wy != value)
				{
					if (value == 0)
					{
						throw new ArgumentException();
					}
					wy = value;
					if (wa)
					{
						SetWeekDates(vx);
						wf = true;
					}
					ai();
				}
			}
		}

		public void Reset()
		{
			zq.Clear();
			vu.Clear();
			aal.Clear();
			FilterCondition = null;
			acs.Clear();
			vc.Reset();
			vg.Reset();
			vo.Reset();
			vn.Reset();
			vh.Reset();
			vi.Reset();
			vl.Reset();
			vm.Reset();
			vj.Reset();
			vk.Reset();
			vd.Reset();
			ve.Reset();
			vf.Reset();
			ai();
		}

		[DefaultValue(ScheduleDayOfWeek.Sunday)]
		[Description("The first day of the week as displayed in the Schedule")]
		[Localizable(true)]
		[Category("Dates/Times")]
		public ScheduleDayOfWeek FirstDayOfWeek
		{
			get
			{
				return xa;
			}
			set
			{
				if (xa != value)
				{
					xa = value;
					wz = value;
					ai();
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
				if (xb == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return xb;
			}
			set
			{
				if (xb != value)
				{
					xb = value;
					UpdateRowHeight();
					if (wb == ScheduleView.WeekView)
					{
						ai();
					}
				}
			}
		}

		public bool ShouldSerializeWeekFont()
		{
			return xb != null;
		}

		public void ResetWeekFont()
		{
			WeekFont = null;
		}

		public ScheduleAppointment[] GetAppointmentsFromDate(DateTime date)
		{
			ArrayList list = vv.a(date);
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
			ArrayList list = vv.a(range);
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
			if (ad() && vv != null && owner != null)
			{
				ArrayList list = vv.a(range, owner.Value);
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
				if (xc == null)
				{
					if (Parent == null)
					{
						return Control.DefaultFont;
					}
					return Parent.Font;
				}
				return xc;
			}
			set
			{
				if (xc != value)
				{
					xc = value;
					UpdateRowHeight();
					if (wb == ScheduleView.DayView)
					{
						ai();
					}
				}
			}
		}

		public bool ShouldSerializeDayFont()
		{
			return xc != null;
		}

		public void ResetDayFont()
		{
			DayFont = null;
		}

		protected override void OnParentFontChanged(EventArgs e)
		{
			base.OnParentFontChanged(e);
			if (xc == null && wb == ScheduleView.DayView)
			{
				UpdateRowHeight();
				ai();
				return;
			}
			if (xb == null && wb == ScheduleView.WeekView)
			{
				UpdateRowHeight();
				ai();
				return;
			}
			if (wx == null && wb == ScheduleView.MonthView)
			{
				UpdateRowHeight();
				ai();
			}
		}

		[Category("Behavior")]
		[Description("Indicates wheter the day-navigation buttons are displayed")]
		[DefaultValue(false)]
		public bool DayNavigationButtons
		{
			get
			{
				return xd;
			}
			set
			{
				if (xd != value)
				{
					xd = value;
					if (ys != null)
					{
						ys.a(value);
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
				return xe;
			}
			set
			{
				if (xe != value)
				{
					TimeSpan old = xe;
					xe = value;
					if (yh.Start.TimeOfDay == old && yh.End.TimeOfDay == old.Add(new TimeSpan(0, vs, 0)))
					{
						a(yh.Start.Date.Add(xe), yh.Start.Date.Add(xe).AddMinutes(vs));
					}
					ai();
				}
			}
		}

		public bool ShouldSerializeWorkStartTime()
		{
			return !xe.Equals(new TimeSpan(8, 0, 0));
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
				return xf;
			}
			set
			{
				if (xf != value)
				{
					xf = value;
					ai();
				}
			}
		}

		public bool ShouldSerializeWorkEndTime()
		{
			return !xf.Equals(new TimeSpan(17, 0, 0));
		}

		public void ResetWorkEndTime()
		{
			WorkEndTime = new TimeSpan(17, 0, 0);
		}

		private void UpdateRowHeight()
		{
			Font font = null;
			if (wb == ScheduleView.DayView)
			{
				font = DayFont;
			}
			else if (wb == ScheduleView.WeekView)
			{
				font = WeekFont;
			}
			else
			{
				font = MonthFont;
			}
			if (font != null)
			{
				xg = (int)font.GetHeight() + 6;
			}
			else
			{
				xg = 19;
			}
			if (xg < 19)
			{
				xg = 19;
			}
			if (wb == ScheduleView.DayView)
			{
				int rowCount = (int)abt * 24;
				if (wg == 0)
				{
					wg = xg * 2 + 2;
					if (ad() && acj)
					{
						wg += xg;
					}
				}
				if (xg * rowCount < ClientRectangle.Height - wg)
				{
					xg = (ClientRectangle.Height - wg) / rowCount;
				}
			}
		}

		public void EnsureVisible(DateTime date, ScheduleAppointmentOwner owner)
		{
			if (!vy.Contains(date.Date))
			{
				if (Date.Date != date.Date)
				{
					Date = date;
					Update();
				}
			}
			if (wb == ScheduleView.DayView)
			{
				int row = (int)date.TimeOfDay.TotalMinutes / vs;
				int visibleRows = (ClientRectangle.Height - wg) / xg;
				if (yw != null)
				{
					int lastRow = yw.c() + visibleRows;
					if (row < yw.c() || row >= lastRow)
					{
						base.j().d(row);
					}
				}
				else
				{
					zc = row;
				}
				if (acw > 0)
				{
					JNSZ column = null;
					if (ad() && owner != null)
					{
						column = a(date, owner);
					}
					else
					{
						column = c(date);
					}
					if (column != null && (column.c() < ze || column.c() > ze + acw - 1))
					{
						base.i().d(column.c());
						return;
					}
				}
			}
			else if (ad() && owner != null)
			{
				CurrentOwner = owner;
			}
		}

		public void EnsureVisible(ScheduleAppointment appointment)
		{
			if (appointment == null)
			{
				return;
			}
			EnsureVisible(appointment.StartTime, FindVisibleOwner(appointment.afp));
		}

		public void EnsureVisible(DateTime date)
		{
			if (acw > 0)
			{
				EnsureVisible(date, abi);
				return;
			}
			if (!vy.Contains(date.Date))
			{
				Date = date;
				wf = true;
			}
			if (wb == ScheduleView.DayView)
			{
				int row = (int)date.TimeOfDay.TotalMinutes / vs;
				int visibleRows = (ClientRectangle.Height - wg) / xg;
				if (yw != null)
				{
					int lastRow = yw.c() + visibleRows;
					if (row < yw.c() || row >= lastRow)
					{
						base.j().d(row);
						return;
					}
				}
				else
				{
					zc = row;
				}
			}
		}

		public void EnsureVisible(TimeSpan time)
		{
			if (wb == ScheduleView.DayView && vy.Count > 0)
			{
				EnsureVisible(vy[0].Add(time));
			}
		}

		private void EndAppointmentDrag()
		{
			if (yb != DragType.Move)
			{
				AppointmentChange change = AppointmentChange.EndTime;
				if (yb == DragType.ResizeLeft)
				{
					change = AppointmentChange.StartTime;
				}
				if (yc.StartTime != xk || yc.EndTime != xl)
				{
					DateTime newStart = yc.afq;
					DateTime newEnd = yc.afo;
					yc.afq = xk;
					yc.afo = xl;
					yc.afb = xm;
					bool cancel = false;
					if (change == AppointmentChange.StartTime)
					{
						AppointmentChangeCancelEventArgs startArgs = new AppointmentChangeCancelEventArgs(yc, AppointmentChange.StartTime, newStart);
						a(startArgs);
						newStart = (DateTime)startArgs.ProposedValue;
						cancel = startArgs.Cancel;
					}
					else if (change == AppointmentChange.EndTime)
					{
						AppointmentChangeCancelEventArgs endArgs = new AppointmentChangeCancelEventArgs(yc, AppointmentChange.EndTime, newEnd);
						a(endArgs);
						newEnd = (DateTime)endArgs.ProposedValue;
						cancel = endArgs.Cancel;
					}
					if (cancel)
					{
						a(yc.aex, yc, EditType.None);
						Invalidate();
						return;
					}
					yc.afq = newStart;
					yc.afo = newEnd;
					a(yc.aex, yc, EditType.Change);
					a(yc, change);
					return;
				}
			}
			else
			{
				ArrayList selected = new ArrayList();
				foreach (ScheduleAppointment appointment in abc)
				{
					selected.Add(appointment);
				}
				if (yc.StartTime != xk)
				{
					DateTime originalStart = yc.afq;
					TimeSpan offset = xk.Subtract(yc.afq);
					ScheduleAppointmentOwner owner = FindVisibleOwner(yc.Owner);
					foreach (ScheduleAppointment appointment in selected)
					{
						DateTime start = appointment.StartTime.Add(offset);
						DateTime end = start.Add(appointment.Duration);
						appointment.afq = start;
						appointment.afo = end;
						if (xu != null)
						{
							appointment.afp = xu.Value;
						}
					}
					offset = originalStart.Subtract(xk);
					if (wb != ScheduleView.DayView)
					{
						a(offset, CurrentOwner);
					}
					else
					{
						a(offset, owner);
					}
				}
				else if (ad() && xu != null && !xu.a(yc.afp))
				{
					object previousOwner = yc.Owner;
					foreach (ScheduleAppointment appointment in selected)
					{
						appointment.afp = xu.Value;
						DroppingAppointmentEventArgs args = new DroppingAppointmentEventArgs(appointment, appointment.StartTime, appointment.EndTime, previousOwner);
						OnDroppingAppointment(args);
						if (!args.Cancel)
						{
							appointment.Owner = previousOwner;
							if (xu.a(appointment.Owner))
							{
								wf = true;
								a(appointment.aex, appointment, EditType.Change);
							}
						}
						else
						{
							wf = true;
						}
					}
				}
				if (xj)
				{
					xv = false;
					foreach (ScheduleAppointment appointment in xo)
					{
						vv.a(appointment);
						vw.a(appointment);
					}
					xv = true;
					foreach (ScheduleAppointment appointment in xo)
					{
						vv.Add(appointment);
					}
				}
				else
				{
					if (xo != null)
					{
						foreach (ScheduleAppointment appointment in xo)
						{
							appointment.f();
						}
					}
					if (ad())
					{
						try
						{
							if (!xu.a(yc.afp))
							{
								foreach (ScheduleAppointment appointment in selected)
								{
									wf = true;
									a(appointment.aex, appointment, EditType.Change);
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

		internal bool IsFieldBound(AppointmentChange change)
		{
			if (!N())
			{
				switch (change)
				{
					case AppointmentChange.EndTime:
						return aad != null;
					case AppointmentChange.StartTime:
						return aac != null;
					case AppointmentChange.Owner:
						return aab != null;
					case AppointmentChange.Text:
						return aae != null;
					default:
						return false;
				}
			}
			return false;
		}

		internal bool CheckFieldEditable(AppointmentChange change)
		{
			if (!N())
			{
				switch (change)
				{
					case AppointmentChange.EndTime:
						if (aad != null && xh)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.StartTime:
						if (aac != null && xh)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.Owner:
						if (aab != null && xh)
						{
							throw new InvalidOperationException("");
						}
						return true;
					case AppointmentChange.Text:
						if (aae != null && xh)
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
			foreach (ScheduleAppointmentOwner owner in vu)
			{
				if (owner.Value == value || owner.Value != null && owner.Value.Equals(value))
				{
					return owner;
				}
			}
			return null;
		}

		private ScheduleAppointmentOwner FindVisibleOwner(object value)
		{
			foreach (ScheduleAppointmentOwner owner in vt)
			{
				if (owner.a(value))
				{
					return owner;
				}
			}
			return null;
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback(e);
			if (zi)
			{
				if (ClientRectangle.Contains(PointToClient(Cursor.Position)))
				{
					e.UseDefaultCursors = false;
					a(Cursors.VSplit);
					return;
				}
				e.UseDefaultCursors = true;
				return;
			}
			if (xq)
			{
				if (yb != DragType.Move)
				{
					e.UseDefaultCursors = false;
					if (wb == ScheduleView.DayView)
					{
						a(Cursors.SizeNS);
						return;
					}
					a(Cursors.SizeWE);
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
				return xi;
			}
			set
			{
				if (xi != value)
				{
					xi = value;
					Invalidate();
				}
			}
		}

		public bool ShouldSerializeGridLineColor()
		{
			return !xi.Equals(SystemColors.ControlDarkDark);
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
				return xw;
			}
			set
			{
				if (xw != value)
				{
					xw = value;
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
				return xx;
			}
			set
			{
				if (xx != value)
				{
					xx = value;
					Invalidate();
				}
			}
		}

		private bool HasDatesOutsideView(ArrayList dates)
		{
			if (yc.afq == xk)
			{
				foreach (DateTime date in dates)
				{
					if (!vy.Contains(date))
					{
						return true;
					}
				}
			}
			return false;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			if (!xy)
			{
				base.OnGotFocus(e);
				Invalidate();
				xy = true;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (!ContainsFocus)
			{
				base.OnLostFocus(e);
				Invalidate();
				xy = false;
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			if (xq && yb == DragType.Move)
			{
				if (xp && Control.ModifierKeys == Keys.Control)
				{
					e.Effect = DragDropEffects.Copy;
					return;
				}
				e.Effect = DragDropEffects.Move;
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if ((keyData & ~Keys.Shift) == Keys.Down || (keyData & ~Keys.Shift) == Keys.Up || (keyData & ~Keys.Shift) == Keys.Left || (keyData & ~Keys.Shift) == Keys.Right)
			{
				return !acx;
			}
			if ((keyData & ~Keys.Shift) == Keys.PageUp || (keyData & ~Keys.Shift) == Keys.PageDown || (keyData & ~Keys.Shift) == Keys.Home || (keyData & ~Keys.Shift) == Keys.End)
			{
				return !acx;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool IsInputChar(char charCode)
		{
			if (char.IsLetterOrDigit(charCode))
			{
				return true;
			}
			return base.IsInputChar(charCode);
		}

		private void MoveSelection(TimeSpan offset, Keys key)
		{
			if (offset != TimeSpan.Zero)
			{
				DateTime start, end;
				if (wb == ScheduleView.DayView)
				{
					if (key == Keys.Up || key == Keys.Down)
					{
						if (yn.Date == yn.Add(offset).Date)
						{
							start = yn.Add(offset);
							end = start.AddMinutes(vs);
						}
						else
						{
							return;
						}
					}
					else
					{
						start = yn.Add(offset);
						end = start.AddMinutes(vs);
						if (key == Keys.Left)
						{
							if (!vy.Contains(start.Date))
							{
								MovePrevious();
								if (View == ScheduleView.WorkWeek)
								{
									try
									{
										TimeSpan duration = end.Subtract(start);
										start = vy[vy.Count - 1].Date.Add(start.TimeOfDay);
										end = start.Add(duration);
									}
									catch
									{
									}
								}
							}
						}
						else if (!vy.Contains(start.Date))
						{
							MoveNext();
							if (View == ScheduleView.WorkWeek)
							{
								TimeSpan duration = end.Subtract(start);
								start = vx.Date.Add(start.TimeOfDay);
								end = start.Add(duration);
							}
						}
					}
				}
				else
				{
					start = yn.Add(offset);
					end = start.AddDays(1);
				}
				if (start < aay)
				{
					return;
				}
				if (start.Date > aax)
				{
					return;
				}
				yn = start;
				ya = start;
				a(new DateRange(start, end));
				ScrollToSelection(key);
				Invalidate();
				Update();
			}
		}

		private void ScrollToSelection(Keys key)
		{
			if (wb != ScheduleView.DayView)
			{
				switch (key)
				{
					case Keys.Left:
					case Keys.Up:
					case Keys.Shift | Keys.Left:
					case Keys.Shift | Keys.Up:
						if (ya.Date < DateRange.Start.Date)
						{
							f(za - 1);
							base.j().d(za);
							return;
						}
						break;
					case Keys.Right:
					case Keys.Down:
					case Keys.Shift | Keys.Right:
					case Keys.Shift | Keys.Down:
						if (ya > DateRange.End)
						{
							f(za + 1);
							base.j().d(za);
							return;
						}
						break;
				}
			}
			else
			{
				TimeSpan lastVisibleTime = yt.Add(new TimeSpan(0, base.j().c() * vs, 0));
				if (yh.End.TimeOfDay > lastVisibleTime)
				{
					JNSAT scrollBar = base.j();
					scrollBar.d(scrollBar.f() + 1);
				}
				else if (yh.End.TimeOfDay == TimeSpan.Zero)
				{
					if (yh.End > yh.Start)
					{
						JNSAT scrollBar = base.j();
						scrollBar.d(scrollBar.f() + 1);
					}
				}
				else if (yh.Start.TimeOfDay < yt)
				{
					JNSAT scrollBar = base.j();
					scrollBar.d(scrollBar.f() - 1);
				}
				if (acw > 1)
				{
					int columnsPerDay = 1;
					if (ad())
					{
						columnsPerDay = vt.Count;
					}
					int dayIndex = 0;
					bool found = false;
					foreach (DateTime date in vy)
					{
						if (date.Date == yh.Start.Date)
						{
							found = true;
							break;
						}
						dayIndex++;
					}
					if (found)
					{
						int column = base.i().f();
						if (column > 0)
						{
							if (vt.Count > 0)
							{
								while (column >= vt.Count)
								{
									column -= vt.Count;
								}
							}
							else
							{
								column--;
							}
						}
						base.i().d(columnsPerDay * dayIndex + column);
					}
				}
			}
		}

		private DateTime GetAdjacentDate(bool backward, JNSZ column)
		{
			DateTime date;
			if (backward)
			{
				date = GetDateAt(ClientRectangle.Left + 1, column.qj.Top);
				if (date != ya.Date)
				{
					return date;
				}
				f(za - 1);
				base.j().d(za);
				d((Graphics)null);
				date = GetDateAt(g() - 1, column.qj.Top);
				if (date < ya.Date)
				{
					return date;
				}
				return ya;
			}
			date = GetDateAt(g() - 1, column.qj.Top);
			if (date != ya.Date)
			{
				return date;
			}
			f(za + 1);
			base.j().d(za);
			d((Graphics)null);
			date = GetDateAt(ClientRectangle.Left + 1, column.qj.Top);
			if (date > ya.Date)
			{
				return date;
			}
			return ya;
		}
	}
}
