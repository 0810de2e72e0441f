using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The Schedule's properties of owners, grouping, binding and editing, its layout state, scrolling, hit tests, and the hooks of its collections.
	/// </summary>
	public partial class Schedule
	{
		#region Layout helpers

		/// <summary>
		/// The next all-day item for an appointment, or null when the filter hides it.
		/// </summary>
		private AppointmentItem GetNextAllDayItem(ScheduleAppointment appointment)
		{
			return this.filtered_apps.Contains(appointment) ? this.GetBannerItem(appointment) : null;
		}

		/// <summary>
		/// Measures the top area and the row height again, then lays the Schedule out again.
		/// </summary>
		private void RemeasureLayout()
		{
			this.topAreaHeight = 0;
			this.UpdateRowHeight();
			this.InvalidateLayout();
		}

		/// <summary>
		/// Places an all-day item from the day its appointment starts.
		/// </summary>
		private void PlaceAllDayItem(AppointmentItem item)
		{
			this.PlaceAllDayItem(item, item.GetAppointment().StartTime.Date);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the owner whose appointments the Schedule shows; null shows every owner's.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScheduleAppointmentOwner CurrentOwner
		{
			get { return this.custom_owner; }
			set
			{
				if (this.custom_owner != value)
				{
					this.custom_owner = value;
					this.needsRelayout = true;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the day view shows one column per visible owner for each date.
		/// </summary>
		[DefaultValue(false), Category("Behavior"), Description("Indicates whether the appointments are grouped by owner.")]
		public bool GroupAppointments
		{
			get { return this.groupAppointments; }
			set
			{
				if (this.groupAppointments != value)
				{
					this.groupAppointments = value;
					this.topAreaHeight = 0;
					this.UpdateRowHeight();
					this.needsRelayout = true;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of day columns shown at once in day view; 0 shows them all.
		/// </summary>
		[DefaultValue(0), Category("Behavior"), Description("The number of day columns visible at once in day view; 0 shows all.")]
		public int DayColumns
		{
			get { return this.dayColumns; }
			set
			{
				if (this.dayColumns != value)
				{
					this.dayColumns = Math.Max(0, value);
					this.firstVisibleColumn = 0;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of rows each hour is divided into in day view.
		/// </summary>
		[DefaultValue(Interval.ThirtyMinutes), Category("Dates/Times"), Description("The length of a row in day view.")]
		public Interval Interval
		{
			get { return this.interval; }
			set
			{
				if (!Enum.IsDefined(typeof(Interval), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (this.interval != value)
				{
					this.interval = value;
					this.UpdateRowHeight();
					this.UpdateTimeFont();
					this.needsRelayout = true;
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// The minimum allowable date.
		/// </summary>
		[Editor(typeof(Janus.Windows.Schedule.Design.DateTimeEditor), typeof(System.Drawing.Design.UITypeEditor)), Localizable(true), Description("The minimum allowable date"), TypeConverter(typeof(DateTimeConverter))]
		public DateTime MinDate
		{
			get { return this.minDate; }
			set
			{
				if (this.minDate != value)
				{
					if (value.Date > this.maxDate)
					{
						throw new ArgumentOutOfRangeException("MinDate");
					}
					this.minDate = value.Date;
					int days = (int)this.maxDate.Subtract(this.minDate).TotalDays;
					if (days / 7 < this.m_weeks)
					{
						this.Weeks = days / 7 + (days % 7 != 0 ? 1 : 0);
					}
					if (this.minDate > this.firstDate)
					{
						this.Date = this.minDate;
						return;
					}
					this.InvalidateLayout();
				}
			}
		}

		/// <summary>
		/// Resets the MinDate property to its default value.
		/// </summary>
		public void ResetMinDate()
		{
			this.MinDate = DateTime.MinValue.Date.AddYears(1);
		}

		/// <summary>
		/// Indicates whether the MinDate property should be persisted.
		/// </summary>
		public bool ShouldSerializeMinDate()
		{
			return !this.minDate.Equals(DateTime.MinValue.Date.AddYears(1));
		}

		/// <summary>
		/// Gets or sets how the date and owner headers are drawn.
		/// </summary>
		[DefaultValue(Appearance.Normal), Category("Appearance"), Description("The look of the headers; PopUp raises the header under the pointer.")]
		public Appearance HeaderAppearance
		{
			get { return this.headerAppearance; }
			set
			{
				this.headerAppearance = value;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets how the selection looks when the Schedule does not have the focus.
		/// </summary>
		[DefaultValue(HideSelection.HighlightInactive), Category("Behavior"), Description("How the selection is shown when the control is not focused.")]
		public HideSelection HideSelection
		{
			get { return this.m_hideSelection; }
			set
			{
				this.m_hideSelection = value;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets the in-place text editor that is open, or null.
		/// </summary>
		[Browsable(false)]
		internal AppointmentEditor CurrentEdit
		{
			get { return this.m_textBoxEdit; }
		}

		/// <summary>
		/// Gets whether the Schedule is switching views and must not draw now.
		/// </summary>
		private bool Recalculating
		{
			get { return this.viewChanging; }
		}

		/// <summary>
		/// Gets or sets the selected time range.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateRange SelectedRange
		{
			get { return this.m_selectedDateRange; }
		}

		/// <summary>
		/// Gets or sets the source of the appointments.
		/// </summary>
		[DefaultValue(null), Category("Data"), AttributeProvider(typeof(IListSource)), Description("The data source of the appointments.")]
		public object DataSource
		{
			get { return this.dataSource; }
			set
			{
				if (this.dataSource != value)
				{
					this.SetDataConnection(value, new BindingMemberInfo(this.dataMember), false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of the data source that holds the appointments.
		/// </summary>
		[DefaultValue(""), Category("Data"), Description("The list of the data source that holds the appointments.")]
		public string DataMember
		{
			get { return this.dataMember; }
			set
			{
				if (value == null)
				{
					value = "";
				}
				if (this.dataMember != value)
				{
					this.dataMember = value;
					if (this.dataSource != null)
					{
						this.SetDataConnection(this.dataSource, new BindingMemberInfo(value), true);
					}
				}
			}
		}

		/// <summary>
		/// Specifies the name of the column in the data source used for the Owner of the appointments.
		/// </summary>
		[DefaultValue(""), Editor(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsConverter)), Category("Data"), Description("Specifies the property of the data source to map to the Owner property of the ScheduleAppointment objects.")]
		public string OwnerMember
		{
			get { return this.owner_member.BindingMember; }
			set
			{
				if (value == null)
				{
					value = "";
				}
				BindingMemberInfo newBmi = new BindingMemberInfo(value);
				if (newBmi.Equals(this.owner_member))
				{
					return;
				}
				if (!this.IsUnbound && this.currency_manager != null && !"".Equals(value) && !this.LookupBindingProperties(newBmi))
				{
					throw new Exception(RM.GetString("WrongStartTimeMember"));
				}
				this.owner_member = newBmi;
				this._ownerField = this.owner_member.BindingField;
				this.Refetch();
			}
		}

		/// <summary>
		/// Gets or sets whether the user is kept from changing the appointments.
		/// </summary>
		[DefaultValue(false), Category("Behavior"), Description("Indicates whether the user can change the appointments.")]
		public bool ReadOnly
		{
			get { return this.m_readOnly; }
			set { this.m_readOnly = value; }
		}

		#endregion

		#region Layout state

		/// <summary>
		/// Marks the layout stale and repaints; the next paint lays the view out again.
		/// </summary>
		internal void InvalidateLayout()
		{
			this.layoutPending = true;
			base.Invalidate(true);
		}

		/// <summary>
		/// Selects a time range; the appointments selected before are no longer selected.
		/// </summary>
		private void SetSelectedRange(DateRange range)
		{
			this.m_selectedDateRange = range;
			foreach (ScheduleAppointment appointment in this.selectedAppointments.ToArray())
			{
				appointment.Selected = false;
			}
		}

		private void SetSelectedRange(DateTime start, DateTime end)
		{
			this.SetSelectedRange(new DateRange(start, end));
		}

		/// <summary>
		/// Dragging the splitter between day columns (its data is DayColumns) may drop anywhere on the Schedule.
		/// </summary>
		private void OnDayColumnsDragOver(object sender, DragEventArgs e)
		{
			if (!this.m_dragging && e.Data.GetDataPresent(typeof(int)))
			{
				e.Effect = DragDropEffects.Move;
			}
		}

		/// <summary>
		/// The wheel scrolls the day view's rows, three a notch; OnMouseWheel scrolls the other views.
		/// </summary>
		private void OnDayViewMouseWheel(object sender, MouseEventArgs e)
		{
			if (this.effectiveView == ScheduleView.DayView && !this.m_wheelDisabled && this.dayViewScroll != null)
			{
				ScrollState state = base.GetScrollState();
				state.SetValue(state.GetValue() - e.Delta / 120 * 3);
			}
		}

		private void InvalidateSelection()
		{
			base.Invalidate(true);
		}

		private void SetHotHeader(ScheduleHeaderCell cell)
		{
			if (this.hotHeader != cell)
			{
				this.hotHeader = cell;
				base.Invalidate(true);
			}
		}

		private void SetHoverDate(DateTime date)
		{
			this.m_hoverDate = date;
		}

		private void SetCursor(Cursor cursor)
		{
			this.Cursor = cursor == null ? Cursors.Default : cursor;
		}

		private bool IsUserMode()
		{
			return !base.DesignMode;
		}

		/// <summary>
		/// Visual styles are not drawn by this control, so no area is themed.
		/// </summary>
		private bool IsThemed(ThemedArea area)
		{
			return false;
		}

		private void SetTheme(object theme)
		{
		}

		private void VerifyAppointmentColumns()
		{
			if (this.columns == null)
			{
				this.columns = new ScheduleColumnCollection();
			}
		}

		private bool IsOutsideDragRectangle(int x, int y)
		{
			Size size = SystemInformation.DragSize;
			Rectangle area = new Rectangle(this.m_dragStartPoint.X - size.Width / 2, this.m_dragStartPoint.Y - size.Height / 2, size.Width, size.Height);
			return !area.Contains(x, y);
		}

		private void UpdateView()
		{
			this.topAreaHeight = 0;
			this.UpdateRowHeight();
			if (this.effectiveView == ScheduleView.DayView && this.allDayPanel == null)
			{
				this.allDayPanel = new AllDayPanel(this);
				this.allDayPanel.ShowNavigationButtons(this.dayNavigationButtons);
				base.Controls.Add(this.allDayPanel);
				this.SubscribeScheduleEvents(this.allDayPanel, false);
			}
		}

		private void UpdateAllDayArea()
		{
			if (this.allDayPanel != null)
			{
				this.allDayPanel.Bounds = new Rectangle(base.ClientRectangle.Left, base.ClientRectangle.Top, base.ClientRectangle.Width, this.topAreaHeight);
			}
		}

		private void RedrawTopArea(Graphics graphics)
		{
			if (this.allDayPanel != null)
			{
				this.allDayPanel.Invalidate();
			}
		}

		private void PositionHiddenButtons()
		{
			for (int index = 0; index < this.hidden_labels.Count; index++)
			{
				((DateTip)this.hidden_labels[index]).Visible = index < this.hidden_label_index;
			}
			this.hidden_label_index = 0;
		}

		#endregion

		#region Scrolling

		private void UpdateScrollBar()
		{
			if (this.effectiveView == ScheduleView.DayView)
			{
				this.UpdateVerticalScroll(0);
				return;
			}
			this.scrollWeekOrigin = 52;
			base.SetScrollRange(0, 104, 1, this.scrollWeekOrigin);
			base.ShowScrollBar(true);
			base.GetHorizontalScrollState().Visible = false;
		}

		private void UpdateVerticalScroll(int value)
		{
			if (this.effectiveView != ScheduleView.DayView || this.dayViewScroll == null)
			{
				return;
			}
			int rows = (int)this.interval * 24;
			int visibleRows = Math.Max(1, (this.GetClientBottom() - this.topAreaHeight) / this.rowHeight);
			base.SetScrollRange(0, rows - 1, visibleRows, this.dayViewScroll.GetPosition());
			base.ShowScrollBar(visibleRows < rows);
			bool horizontal = this.dayColumns > 0 && this.columns.Count > this.dayColumns;
			if (horizontal)
			{
				base.GetHorizontalScrollState().SetRange(0, this.columns.Count - 1, this.dayColumns, this.firstVisibleColumn);
			}
			base.GetHorizontalScrollState().Visible = horizontal;
		}

		private void SetScrollValue(int value)
		{
			value = Math.Max(0, Math.Min(104, value));
			base.SetScrollRange(0, 104, 1, this.scrollWeekOrigin);
			this.Date = this.firstDate.AddDays((value - this.scrollWeekOrigin) * 7);
		}

		/// <summary>
		/// Scrolls the rows, the day columns or the weeks as the user moves a scroll bar.
		/// </summary>
		protected override void OnScrollValueChanged(ScrollState state, ScrollEventType type)
		{
			if (state == base.GetHorizontalScrollState())
			{
				if (this.firstVisibleColumn != state.GetValue())
				{
					this.firstVisibleColumn = state.GetValue();
					this.InvalidateLayout();
				}
				return;
			}
			if (this.effectiveView == ScheduleView.DayView)
			{
				if (this.dayViewScroll != null && this.dayViewScroll.GetPosition() != state.GetValue())
				{
					this.dayViewScroll.SetPosition(state.GetValue());
					this.InvalidateLayout();
				}
				return;
			}
			if (type == ScrollEventType.ThumbTrack)
			{
				this.ShowScrollDateTip();
				return;
			}
			if (this.dateTip != null)
			{
				base.Controls.Remove(this.dateTip);
				this.dateTip.Dispose();
				this.dateTip = null;
			}
			// A Date set past either end of the track moves the origin off it and stops the thumb at the end; that thumb shows the new Date already.
			if (state.GetValue() != Math.Max(0, Math.Min(104, this.scrollWeekOrigin)))
			{
				this.SetScrollValue(state.GetValue());
			}
		}

		private void ScrollToPoint(Point point)
		{
			ScrollState state = base.GetScrollState();
			if (point.Y < this.topAreaHeight)
			{
				state.SetValue(state.GetValue() - 1);
			}
			else if (point.Y > this.GetClientBottom())
			{
				state.SetValue(state.GetValue() + 1);
			}
		}

		/// <summary>
		/// Called by a hidden-appointments button: the day view's arrows scroll to the appointments they point at; a cell's label in Automatic mode shows its date in day view.
		/// </summary>
		internal void OnDateTipClick(DateTip tip)
		{
			if (this.effectiveView == ScheduleView.DayView)
			{
				int row = tip.Count > 0 ? int.MaxValue : -1;
				int firstRow = this.dayViewScroll.GetPosition();
				foreach (AppointmentItem item in this.appointmentItems)
				{
					if (item.IsInUse())
					{
						int start = (int)item.GetAppointment().GetStartOffset(item.Date).TotalMinutes / this.minuteInterval;
						if (tip.Count > 0 && start < firstRow)
						{
							row = Math.Min(row, start);
						}
						else if (tip.Count <= 0 && start >= firstRow && item.Bounds.IsEmpty && (row == -1 || start < row))
						{
							row = start;
						}
					}
				}
				if (row != -1 && row != int.MaxValue)
				{
					base.GetScrollState().SetValue(row);
				}
				return;
			}
			if (tip.Mode == HiddenAppointmentMode.Automatic)
			{
				this.View = ScheduleView.DayView;
				this.Date = tip.Date;
			}
		}

		#endregion

		#region Hit testing

		private ScheduleColumn GetColumnAt(Point point)
		{
			foreach (ScheduleColumn column in this.columns)
			{
				if (this.effectiveView == ScheduleView.DayView)
				{
					if (point.X >= column.Bounds.Left - 5 && point.X < column.Bounds.Right && point.Y >= column.Bounds.Top && point.Y < column.Bounds.Bottom)
					{
						return column;
					}
				}
				else if (column.Bounds.Contains(point))
				{
					return column;
				}
			}
			return null;
		}

		private DateTime GetDateAt(int x, int y)
		{
			ScheduleColumn column = this.GetColumnAt(new Point(x, y));
			return column == null ? DateTime.MinValue : column.GetDate();
		}

		private DateTime CalculateTime(Point point)
		{
			ScheduleColumn column = this.GetColumnAt(point);
			if (column == null || this.dayViewScroll == null)
			{
				return DateTime.MinValue;
			}
			int row = (point.Y - this.topAreaHeight) / this.rowHeight + this.dayViewScroll.GetPosition();
			if (row < 0 || row >= (int)this.interval * 24)
			{
				return DateTime.MinValue;
			}
			return column.GetDate().AddMinutes(row * this.minuteInterval);
		}

		private ScheduleAppointment GetAppointmentAt(int x, int y)
		{
			foreach (AppointmentItem item in this.appointmentItems)
			{
				if (item.Bounds.Contains(x, y))
				{
					return item.GetAppointment();
				}
			}
			foreach (AppointmentItem item in this.allDayItems)
			{
				if (item.Bounds.Contains(x, y))
				{
					return item.GetAppointment();
				}
			}
			return null;
		}

		private ScheduleAppointmentOwner GetOwnerAt(int x, int y)
		{
			if (y < this.rowHeight || y >= this.rowHeight * 2 || !this.m_showColumnHeaders)
			{
				return null;
			}
			foreach (ScheduleColumn column in this.columns)
			{
				if (x >= column.Bounds.Left - 5 && x < column.Bounds.Right)
				{
					return column.GetOwner();
				}
			}
			return null;
		}

		private ScheduleHeaderCell GetHeaderCellAt(int x, int y)
		{
			foreach (ScheduleHeaderCell cell in this.m_calendarHeaders)
			{
				if (cell.Bounds.Contains(x, y))
				{
					return cell;
				}
			}
			return null;
		}

		private ScheduleColumn FindColumn(DateTime date, ScheduleAppointmentOwner owner)
		{
			foreach (ScheduleColumn column in this.columns)
			{
				if (column.GetDate() == date.Date && column.GetOwner() == owner)
				{
					return column;
				}
			}
			return null;
		}

		private ScheduleColumn FindColumn(DateTime date)
		{
			foreach (ScheduleColumn column in this.columns)
			{
				if (column.GetDate() == date.Date)
				{
					return column;
				}
			}
			return null;
		}

		private AppointmentItem FindDisplayItem(ScheduleAppointment appointment)
		{
			foreach (AppointmentItem item in this.appointmentItems)
			{
				if (item.IsInUse() && item.GetAppointment() == appointment && !item.Bounds.IsEmpty)
				{
					return item;
				}
			}
			foreach (AppointmentItem item in this.allDayItems)
			{
				if (item.IsInUse() && item.GetAppointment() == appointment && !item.Bounds.IsEmpty)
				{
					return item;
				}
			}
			return null;
		}

		#endregion

		#region Collection hooks

		/// <summary>
		/// Called by DateCollection after Add, RemoveAt and Refresh: the day view starts at the first date. DatesChanged
		/// is raised when asked, so not after the RemoveAt that MoveNext and MovePrevious follow with an Add.
		/// </summary>
		internal void OnDateCollectionChanged(bool raise)
		{
			if (this.effectiveView == ScheduleView.DayView && !this.isWorkWeek && this.dates.Count > 0)
			{
				this.firstDate = this.dates[0];
			}
			this.m_datesChanged = true;
			this.needsRelayout = true;
			if (raise)
			{
				this.OnDatesChanged(EventArgs.Empty);
			}
			this.InvalidateLayout();
		}

		/// <summary>
		/// Called by Owners when owners are added or removed and when an owner changes.
		/// </summary>
		internal void OnOwnersChanged()
		{
			this.UpdateVisibleOwners();
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Called by Appointments after an appointment was added: an appointment made here gets a row in the bound or unbound table.
		/// </summary>
		internal void OnAppointmentAdded(ScheduleAppointment appointment)
		{
			if (this.currency_manager != null && this.syncWithDataSource)
			{
				IList list = this.currency_manager.List;
				if (appointment.Row != null)
				{
					this.ShiftIndexes(list.IndexOf(appointment.Row), 1);
					appointment.Index = list.IndexOf(appointment.Row);
				}
				else
				{
					this.AddRow(appointment);
				}
			}
			this.ApplyFilter();
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Adds a row holding an appointment's values to the bound or unbound list.
		/// </summary>
		private void AddRow(ScheduleAppointment appointment)
		{
			IBindingList list = this.currency_manager.List as IBindingList;
			if (list == null)
			{
				return;
			}
			this.syncWithDataSource = false;
			try
			{
				object row = list.AddNew();
				this.SetEditState(row, appointment, EditType.Change);
				appointment.Index = list.IndexOf(row);
			}
			finally
			{
				this.syncWithDataSource = true;
			}
		}

		/// <summary>
		/// Called by Appointments after an appointment was removed: its row goes too, unless read-only; the later rows' indexes move up only when it went.
		/// </summary>
		internal void OnAppointmentRemoved(ScheduleAppointment appointment)
		{
			int index = appointment.Index;
			int rows = this.currency_manager != null ? this.currency_manager.Count : 0;
			this.DeleteAppointment(appointment);
			this.ForgetAppointment(appointment, this.currency_manager != null && this.currency_manager.Count < rows ? index : -1);
		}

		/// <summary>
		/// After an appointment left Appointments: the rows after its row move up, and it is no longer selected or shown.
		/// </summary>
		private void ForgetAppointment(ScheduleAppointment appointment, int index)
		{
			if (this.currency_manager != null && index >= 0)
			{
				this.ShiftIndexes(index, -1);
			}
			this.selectedAppointments.Remove(appointment);
			this.filtered_apps.RemoveSilently(appointment);
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Called by Appointments after it was cleared.
		/// </summary>
		internal void OnAppointmentsCleared()
		{
			this.selectedAppointments.Clear();
			this.filtered_apps.Clear();
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Removes a drag copy from the lists without touching the data source.
		/// </summary>
		internal void DiscardAppointment(ScheduleAppointment appointment)
		{
			this.appointments.RemoveSilently(appointment);
			this.filtered_apps.RemoveSilently(appointment);
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		/// <summary>
		/// Keeps the selected set in step with the Selected property of the appointments.
		/// </summary>
		internal void OnAppointmentSelectedChanged(ScheduleAppointment appointment)
		{
			if (appointment.Selected && !this.selectedAppointments.Contains(appointment))
			{
				this.selectedAppointments.Add(appointment);
			}
			else if (!appointment.Selected)
			{
				this.selectedAppointments.Remove(appointment);
			}
			base.Invalidate(true);
		}

		/// <summary>
		/// Changes a value of an appointment from its public setter: AppointmentChanging may cancel or change it, a bound row gets the new value and AppointmentChanged follows.
		/// </summary>
		internal void ChangeAppointment(ScheduleAppointment appointment, AppointmentChange change, object value)
		{
			this.CheckFieldEditable(change);
			AppointmentChangeCancelEventArgs args = new AppointmentChangeCancelEventArgs(appointment, change, value);
			this.OnAppointmentChanging(args);
			if (args.Cancel)
			{
				return;
			}
			appointment.SetValue(change, args.ProposedValue);
			this.SetEditState(appointment.DataRow, appointment, EditType.Change);
			this.OnAppointmentChanged(appointment, change);
		}

		/// <summary>
		/// Gets the data source item of an appointment, or null when it has none.
		/// </summary>
		internal object GetRow(ScheduleAppointment appointment)
		{
			if (appointment.Row != null)
			{
				return appointment.Row;
			}
			if (this.currency_manager != null && appointment.Index >= 0 && appointment.Index < this.currency_manager.Count)
			{
				return this.currency_manager.List[appointment.Index];
			}
			return null;
		}

		private void ShiftIndexes(int from, int offset)
		{
			foreach (ScheduleAppointment appointment in this.appointments)
			{
				if (appointment.Index >= from)
				{
					appointment.Index += offset;
				}
			}
		}

		#endregion

		#region Data binding

		/// <summary>
		/// Writes a changed appointment to its row; EditType.None leaves the row as it is.
		/// </summary>
		private void SetEditState(object row, ScheduleAppointment appointment, EditType editType)
		{
			if (editType != EditType.Change || row == null || this.currency_manager == null)
			{
				return;
			}
			this.syncWithDataSource = false;
			try
			{
				this.SetValue(row, this.StartFieldName, appointment.StartTime);
				this.SetValue(row, this.EndFieldName, appointment.EndTime);
				this.SetValue(row, this.TextFieldName, appointment.Text);
				this.SetValue(row, this.OwnerFieldName, appointment.Owner);
				if (row is IEditableObject)
				{
					((IEditableObject)row).EndEdit();
				}
			}
			finally
			{
				this.syncWithDataSource = true;
			}
		}

		private bool LookupBindingProperties(BindingMemberInfo member)
		{
			return this.currency_manager.GetItemProperties().Find(member.BindingField, true) != null;
		}

		/// <summary>
		/// Joins the Schedule to a data source, or with a null source to its own unbound table, and reads the appointments.
		/// </summary>
		private void SetDataConnection(object source, BindingMemberInfo member, bool force)
		{
			if (source == null && this.IsUnbound)
			{
				this.SetCurrencyManager((CurrencyManager)new BindingContext()[this.unbound_table]);
				foreach (ScheduleAppointment appointment in this.appointments)
				{
					this.AddRow(appointment);
				}
				return;
			}
			if (!force && source == this.dataSource && member.BindingMember == this.dataMember)
			{
				return;
			}
			this.dataSource = source;
			this.dataMember = member.BindingMember;
			this.IsUnbound = source == null;
			if (source != null)
			{
				BindingContext context = this.BindingContext != null ? this.BindingContext : new BindingContext();
				this.SetCurrencyManager((CurrencyManager)context[source, this.dataMember]);
				this.Refetch();
			}
		}

		private void SetCurrencyManager(CurrencyManager manager)
		{
			if (this.currency_manager != null)
			{
				this.currency_manager.ListChanged -= new ListChangedEventHandler(this.OnListChanged);
			}
			this.currency_manager = manager;
			if (this.currency_manager != null)
			{
				this.currency_manager.ListChanged += new ListChangedEventHandler(this.OnListChanged);
			}
		}

		/// <summary>
		/// Follows rows added to, removed from or reset in the data source.
		/// </summary>
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (!this.syncWithDataSource)
			{
				return;
			}
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					this.GenerateAppointment(e.NewIndex);
					break;
				case ListChangedType.ItemDeleted:
					foreach (ScheduleAppointment appointment in this.appointments)
					{
						if (appointment.Index == e.NewIndex)
						{
							this.appointments.RemoveSilently(appointment);
							this.ForgetAppointment(appointment, e.NewIndex);
							break;
						}
					}
					break;
				case ListChangedType.Reset:
					this.LoadData();
					break;
			}
		}

		/// <summary>
		/// After a new filter, the appointments it hides are no longer selected.
		/// </summary>
		private void RepositionCurrentItem()
		{
			foreach (ScheduleAppointment appointment in this.selectedAppointments.ToArray())
			{
				if (!this.filtered_apps.Contains(appointment))
				{
					appointment.Selected = false;
				}
			}
		}

		#endregion

		#region ISupportInitialize

		/// <summary>
		/// Signals the start of initialization.
		/// </summary>
		public void BeginInit()
		{
		}

		/// <summary>
		/// Signals the end of initialization: the visible owners are collected and the view laid out.
		/// </summary>
		public void EndInit()
		{
			this.UpdateVisibleOwners();
			this.needsRelayout = true;
			this.InvalidateLayout();
		}

		#endregion
	}
}
