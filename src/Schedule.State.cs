/*
 * Holds the whole state of the Schedule control and sets it up in the constructor. The state
 * covers the shown dates and view, layout caches and item pools, selection, owners, data-binding
 * descriptors, filtering, appearance styles, drag and edit state, scrolling, and dirty flags. The
 * constructor allocates every collection and format style, then selects the first slot of the
 * working day on today and marks the control unbound. Only after that does it build the time font
 * and view, and hook its own mouse-wheel and drag-over events. minuteInterval and firstVisibleTime
 * are recomputed on each read from interval and the day-view scroll. Events are raised through On
 * methods that check for subscribers, and an appointment change marks the layout stale before
 * handlers are told.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The state of the Schedule control: its fields, its constructor and its events.
	/// </summary>
	public partial class Schedule
	{
		#region Dates and view

		/// <summary>
		/// Set to today by the constructor, which also uses it to build the initial selected range.
		/// </summary>
		private DateTime firstDate;
		private DateCollection dates;
		private ScheduleView view = ScheduleView.DayView;
		private ScheduleView effectiveView = ScheduleView.DayView;
		private bool isWorkWeek;
		/// <summary>
		/// minDate is one year after DateTime.MinValue and maxDate is one year before the last
		/// whole day of DateTime.MaxValue, so the allowed range sits a year inside each end of
		/// DateTime's range.
		/// </summary>
		private DateTime minDate = DateTime.MinValue.Date.AddYears(1);
		private DateTime maxDate = DateTime.MaxValue.Date.AddYears(-1);
		private int m_weeks = 5;
		private ScheduleDayOfWeek m_firstDayOfWeek = ScheduleDayOfWeek.Sunday;
		private ScheduleDayOfWeek m_workFirstDayOfWeek = ScheduleDayOfWeek.Sunday;
		/// <summary>
		/// Together with firstDate this sets the slot selected at construction: 8:00 today.
		/// </summary>
		private TimeSpan workStartTime = new TimeSpan(8, 0, 0);
		private Interval interval = Interval.ThirtyMinutes;
		/// <summary>
		/// Computed on every read by dividing 60 by the numeric value of interval in integer
		/// arithmetic. That value must be nonzero, because zero throws DivideByZeroException. It
		/// should also divide 60 evenly: a value of 4 gives 15-minute slots, while 7 would truncate
		/// to 8. The constructor's initial selection and firstVisibleTime both depend on it.
		/// </summary>
		private int minuteInterval { get { return 60 / (int)this.interval; } }
		/// <summary>
		/// ScheduleDayOfWeek values are combined with bitwise OR here, so this field holds a set of
		/// days: Monday through Friday by default.
		/// </summary>
		private ScheduleDayOfWeek workWeekDays = ScheduleDayOfWeek.Monday | ScheduleDayOfWeek.Tuesday | ScheduleDayOfWeek.Wednesday | ScheduleDayOfWeek.Thursday | ScheduleDayOfWeek.Friday;
		private TimeSpan workEndTime = new TimeSpan(17, 0, 0);
		private bool m_compressWeekend;

		#endregion

		#region Layout, columns and item pools

		private int rowHeight = 19;
		private int topAreaHeight;
		private bool m_showColumnHeaders = true;
		private ScheduleColumnCollection columns;
		private ArrayList appointmentColumns;
		private ScheduleAppointment[] slotColumn;
		private int firstVisibleColumn;
		private int dayColumns;
		private int columnsLeft;
		private Rectangle m_rectangleClient;
		private ArrayList appointmentItems;
		private ArrayList allDayItems;
		private int appointment_item_index;
		private int banner_item_index;
		private AppointmentBucketCollection appointmentBuckets;
		private ArrayList dayAppointments;
		private int m_timeColumnWidth = 50;
		private int m_dayColumnWidth = -1;
		private int m_dayColumnsTop;
		private int m_maximumAppointments;
		private ArrayList hidden_labels;
		private int hidden_label_index;
		private ArrayList allDayAppointments;
		private object layout_cache;
		private object constraint_view;
		private DateTime constraint_time = DateTime.MaxValue;

		#endregion

		#region Selection

		private DateRange m_selectedDateRange;
		private DateTime selectionAnchor = DateTime.MinValue;
		private DateTime selectionFocus = DateTime.MinValue;
		private ScheduleAppointment m_hoverAppointment;
		private DateTime m_hoverDate;
		private bool m_multiSelect = true;
		private HideSelection m_hideSelection = HideSelection.HighlightInactive;
		private ArrayList selectedAppointments;

		#endregion

		#region Owners

		private ScheduleAppointmentOwnerCollection owners;
		private ArrayList visibleOwners;
		private ScheduleAppointmentOwner custom_owner;
		/// <summary>
		/// Dereferences CurrentOwner on every read, so CurrentOwner must not be null wherever this
		/// is used.
		/// </summary>
		private object currentOwnerValue { get { return this.CurrentOwner.Value; } }
		private bool groupAppointments;
		private OwnerDropDown m_ownerDropDown;
		private bool m_ownerDropDownShown;
		private Rectangle m_ownerHeaderBounds;
		private int m_borderWidth = 1;

		#endregion

		#region Data binding

		private ScheduleAppointmentCollection appointments;
		private ScheduleAppointmentCollection filtered_apps;
		private CurrencyManager currency_manager;
		/// <summary>
		/// Reads through currency_manager each time it is used. The constructor leaves
		/// currency_manager null, so this is usable only after a currency manager has been
		/// assigned.
		/// </summary>
		private IList m_appointmentList { get { return this.currency_manager.List; } }
		private PropertyDescriptor start_desc;
		private PropertyDescriptor end_desc;
		private PropertyDescriptor text_desc;
		private PropertyDescriptor owner_desc;
		private bool throwing;
		private bool syncWithDataSource = true;
		private bool unbound;
		private object dataSource;
		private string dataMember = "";
		private BindingMemberInfo start_time_member = new BindingMemberInfo("");
		private BindingMemberInfo end_time_member = new BindingMemberInfo("");
		private BindingMemberInfo text_member = new BindingMemberInfo("");
		private BindingMemberInfo owner_member = new BindingMemberInfo("");
		private string _startField = "";
		private string _endField = "";
		private string _textField = "";
		private string _ownerField = "";
		private System.Data.DataTable unbound_table;
		private bool m_readOnly;

		#endregion

		#region Filtering and format conditions

		private ScheduleFieldCollection fields;
		private IFilterCondition filterCondition;
		private ScheduleFormatConditionCollection formatConditions;
		private ScheduleStoredFilterCollection storedFilterConditions;

		#endregion

		#region Appearance

		private Font scheduleFont;
		private ScheduleFormatStyle m_columnFormatStyle;
		private ScheduleFormatStyle m_headerFormatStyle;
		private ScheduleFormatStyle m_monthHeaderFormatStyle;
		private ScheduleFormatStyle m_selectedHeaderFormatStyle;
		private ScheduleFormatStyle m_selectedInactiveHeaderFormatStyle;
		private ScheduleFormatStyle time_format_style;
		private ScheduleFormatStyle vi;
		private ScheduleFormatStyle vj;
		private ScheduleFormatStyle vk;
		private ScheduleFormatStyle vl;
		private ScheduleFormatStyle vm;
		private ScheduleFormatStyle vn;
		private ScheduleFormatStyle vo;
		private ImageDrawMode backgroundImageDrawMode = ImageDrawMode.Stretched;
		private string customDateFormat = "";
		private HiddenAppointmentMode hiddenAppointmentMode = HiddenAppointmentMode.Automatic;
		private Font dayFont;
		private Font weekFont;
		private Font monthFont;
		private Font time_font;
		private ScheduleWatermarkImage watermarkImage;
		private ScheduleHourRangeCollection dayViewHourRanges;
		private HourEvenOdd hourEvenOdd = HourEvenOdd.None;
		/// <summary>
		/// 255 is the largest alpha value and means fully opaque, consistent with defaultAlphaMode
		/// starting as Opaque.
		/// </summary>
		private int defaultAlpha = 255;
		private AlphaMode defaultAlphaMode = AlphaMode.Opaque;
		private AlphaMode defaultBackColorAlphaMode = AlphaMode.Empty;
		private AlphaMode defaultForeColorAlphaMode = AlphaMode.Empty;
		private bool acceptsTab = true;
		/// <summary>
		/// A system color, so the default grid line color follows the Windows color scheme instead
		/// of a fixed value.
		/// </summary>
		private Color gridLineColor = SystemColors.ControlDarkDark;
		private bool showTimeHintOnAppointments = true;
		private bool showMinutesInTimeNavigator;
		private bool dayNavigationButtons;
		private bool show_times = true;
		private Appearance headerAppearance = Appearance.Normal;
		private ScheduleHeaderCell hotHeader;

		#endregion

		#region Editing, drag and mouse

		private AppointmentEditor m_textBoxEdit;
		private bool m_dragging;
		private bool m_resizingDayColumns;
		private ArrayList draggedAppointments;
		private ScheduleAppointment m_appointmentBeingEdited;
		private bool m_allowEdit = true;
		private bool m_allowDayResize = true;
		private AllowAppointmentDrag m_allowAppointmentDrag = AllowAppointmentDrag.All;
		private ScheduleAppointment dragAppointment;
		private DragType dragType;
		private DateTime dragStartTime;
		private DateTime dragEndTime;
		private DateTime dragDisplayEnd;
		private ScheduleAppointmentOwner dragOwner;
		private bool dropAsCopy;
		private bool dragCopyAllowed;
		private DateTime dragGrabTime;
		private Point m_dragStartPoint;
		private Point m_mouseDownPoint;
		private bool m_mouseDown;
		private bool m_mouseLeftDown;
		private bool m_canDrag;
		private bool m_wheelDisabled;
		private bool ignoreNavigationKeys;
		private bool hasFocus;

		#endregion

		#region Scrolling, children and owned objects

		private int scrollWeekOrigin = 52;
		private DayViewScroll dayViewScroll;
		/// <summary>
		/// Turns the day-view scroll position, counted in time slots, into a time of day by
		/// multiplying it by minuteInterval. For example, position 16 with 30-minute slots gives
		/// 480 minutes, which is 8:00.
		/// </summary>
		private TimeSpan firstVisibleTime { get { return TimeSpan.FromMinutes(this.dayViewScroll.GetPosition() * this.minuteInterval); } }
		private AllDayPanel allDayPanel;
		private int pendingFirstRow = -1;
		private DateTip dateTip;
		private ScheduleColumnHeadersCollection m_calendarHeaders;
		private ScheduleDateColumnCollection m_dateColumns;
		private Timer refreshTimer;
		private Component ownedComponent;
		private object ownedDisposable;

		#endregion

		#region Dirty flags

		/// <summary>
		/// Both flags start true, so layout is outstanding from construction. OnAppointmentChanged
		/// sets needsRelayout again whenever an appointment value changes.
		/// </summary>
		private bool needsRelayout = true;
		private bool layoutPending = true;
		private bool m_datesChanged;
		private bool viewChanging;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Schedule"/> control showing today in day view.
		/// </summary>
		public Schedule()
		{
			// UserPaint with AllPaintingInWmPaint means the control draws everything itself in its
			// paint handling, and OptimizedDoubleBuffer draws into a buffer first to avoid
			// flicker. ResizeRedraw repaints the whole control on every resize, and Selectable
			// lets it take focus.
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			// Must be assigned before the selected range below is built, because that range starts
			// from firstDate.
			this.firstDate = DateTime.Today;
			this.dates = new DateCollection(this);
			this.appointments = new ScheduleAppointmentCollection(this);
			this.filtered_apps = new ScheduleAppointmentCollection(null);
			this.owners = new ScheduleAppointmentOwnerCollection(this);
			this.visibleOwners = new ArrayList();
			this.fields = new ScheduleFieldCollection(this);
			this.formatConditions = new ScheduleFormatConditionCollection(this);
			this.storedFilterConditions = new ScheduleStoredFilterCollection(this);
			this.dayViewHourRanges = new ScheduleHourRangeCollection(this);
			// Every format style field gets its own instance with no predefined style; no instance
			// is shared between fields.
			this.m_columnFormatStyle = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.m_headerFormatStyle = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.m_monthHeaderFormatStyle = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.m_selectedHeaderFormatStyle = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.m_selectedInactiveHeaderFormatStyle = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.time_format_style = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vi = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vj = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vk = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vl = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vm = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vn = new ScheduleFormatStyle(this, PredefinedStyle.None);
			this.vo = new ScheduleFormatStyle(this, PredefinedStyle.None);
			// The layout collections and item pools all start empty here, so later layout code can
			// add to them without checking for null.
			this.columns = new ScheduleColumnCollection();
			this.m_dateColumns = new ScheduleDateColumnCollection();
			this.m_calendarHeaders = new ScheduleColumnHeadersCollection();
			this.appointmentItems = new ArrayList();
			this.allDayItems = new ArrayList();
			this.appointmentBuckets = new AppointmentBucketCollection();
			this.dayAppointments = new ArrayList();
			this.hidden_labels = new ArrayList();
			this.allDayAppointments = new ArrayList();
			this.selectedAppointments = new ArrayList();
			this.draggedAppointments = new ArrayList();
			// The initial selection is one slot long, starting at today plus workStartTime. With
			// the defaults of 8:00 and 30-minute slots it runs from 8:00 to 8:30.
			DateTime start = this.firstDate.Add(this.workStartTime);
			this.m_selectedDateRange = new DateRange(start, start.AddMinutes(this.minuteInterval));
			this.BackColor = SystemColors.Window;
			this.IsUnbound = true;
			// These two calls come after every collection, style and the selection above have been
			// created, so they can read all of them.
			this.UpdateTimeFont();
			this.UpdateView();
			// The control subscribes to its own MouseWheel and DragOver events, so wheel scrolling
			// and drag-over feedback go through these two handlers.
			base.MouseWheel += new MouseEventHandler(this.OnDayViewMouseWheel);
			base.DragOver += new DragEventHandler(this.OnDayColumnsDragOver);
		}

		#region Events

		/// <summary>
		/// Occurs when the View property changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler ViewChanged;

		/// <summary>
		/// Occurs when the dates shown change.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler DatesChanged;

		/// <summary>
		/// Occurs when the MaxDate property changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler MaxDateChanged;

		/// <summary>
		/// Occurs before a filter condition is applied; a handler may cancel it.
		/// </summary>
		[Category("Behavior")]
		public event CancelEventHandler ApplyingFilter;

		/// <summary>
		/// Occurs after a filter condition has been applied.
		/// </summary>
		[Category("Behavior")]
		public event EventHandler FilterApplied;

		/// <summary>
		/// Occurs when the appointments have been read from a new CurrencyManager.
		/// </summary>
		[Category("Data")]
		public event EventHandler CurrencyManagerChanged;

		/// <summary>
		/// Occurs when an appointment has been read from a row of the data source.
		/// </summary>
		[Category("Data")]
		public event AppointmentEventHandler AppointmentRead;

		/// <summary>
		/// Occurs before the user drops appointments on another owner; a handler may cancel it.
		/// </summary>
		[Category("Behavior")]
		public event DroppingAppointmentEventHandler DroppingAppointment;

		/// <summary>
		/// Occurs before a value of an appointment changes; a handler may cancel the change or change the value.
		/// </summary>
		[Category("Behavior")]
		public event AppointmentChangeCancelEventHandler AppointmentChanging;

		/// <summary>
		/// Occurs after a value of an appointment has changed.
		/// </summary>
		[Category("Behavior")]
		public event AppointmentEventHandler AppointmentChanged;

		/// <summary>
		/// Occurs before the edited text of an appointment is accepted; a handler may refuse it.
		/// </summary>
		[Category("Behavior")]
		public event ValidatingAppointmentTextEventHandler ValidatingAppointmentText;

		/// <summary>
		/// Raises the ViewChanged event.
		/// </summary>
		protected virtual void OnViewChanged(EventArgs e)
		{
			// Each raiser checks the delegate for null first, because invoking an event that has
			// no subscribers throws NullReferenceException.
			if (this.ViewChanged != null)
			{
				this.ViewChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the DatesChanged event.
		/// </summary>
		protected virtual void OnDatesChanged(EventArgs e)
		{
			if (this.DatesChanged != null)
			{
				this.DatesChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the MaxDateChanged event.
		/// </summary>
		protected virtual void OnMaxDateChanged(EventArgs e)
		{
			if (this.MaxDateChanged != null)
			{
				this.MaxDateChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the ApplyingFilter event.
		/// </summary>
		protected virtual void OnApplyingFilter(CancelEventArgs e)
		{
			// All handlers receive the same CancelEventArgs, so a later handler sees an earlier
			// handler's Cancel value and can override it. The final value stays in e when this
			// returns.
			if (this.ApplyingFilter != null)
			{
				this.ApplyingFilter(this, e);
			}
		}

		/// <summary>
		/// Raises the FilterApplied event.
		/// </summary>
		protected virtual void OnFilterApplied(EventArgs e)
		{
			if (this.FilterApplied != null)
			{
				this.FilterApplied(this, e);
			}
		}

		/// <summary>
		/// Raises the CurrencyManagerChanged event.
		/// </summary>
		protected virtual void OnCurrencyManagerChanged(EventArgs e)
		{
			if (this.CurrencyManagerChanged != null)
			{
				this.CurrencyManagerChanged(this, e);
			}
		}

		/// <summary>
		/// Joins an appointment read from row Count - 1 of the data source to this Schedule, then raises AppointmentRead.
		/// </summary>
		protected virtual void OnAppointmentRead(AppointmentEventArgs e)
		{
			// The schedule is attached before handlers run, so they see an appointment already
			// joined to this control.
			e.Appointment.parentSchedule = this;
			// Index is taken as Count - 1, so the appointment must already have been appended to
			// appointments before this is called. The first appointment read gives Count 1 and
			// Index 0. If it has not been appended, Index points at the previous appointment, or
			// is -1 for an empty collection.
			e.Appointment.Index = this.appointments.Count - 1;
			if (this.AppointmentRead != null)
			{
				this.AppointmentRead(this, e);
			}
		}

		/// <summary>
		/// Raises the DroppingAppointment event.
		/// </summary>
		protected virtual void OnDroppingAppointment(DroppingAppointmentEventArgs e)
		{
			if (this.DroppingAppointment != null)
			{
				this.DroppingAppointment(this, e);
			}
		}

		/// <summary>
		/// Raises the AppointmentChanging event.
		/// </summary>
		private void OnAppointmentChanging(AppointmentChangeCancelEventArgs e)
		{
			// Private and not virtual, unlike most raisers here. Handlers share the same args
			// object, so any cancel or changed value they set remains in e after this returns.
			if (this.AppointmentChanging != null)
			{
				this.AppointmentChanging(this, e);
			}
		}

		/// <summary>
		/// Raises the AppointmentChanged event and lays the appointments out again.
		/// </summary>
		private void OnAppointmentChanged(ScheduleAppointment appointment, AppointmentChange change)
		{
			// The layout is marked stale and invalidated before handlers run. A handler that reads
			// layout-dependent state, or makes another change, therefore finds the relayout
			// already requested.
			this.needsRelayout = true;
			this.InvalidateLayout();
			if (this.AppointmentChanged != null)
			{
				// A new AppointmentEventArgs carrying only the appointment is built for each call.
				this.AppointmentChanged(this, new AppointmentEventArgs(appointment));
			}
		}

		#endregion
	}
}
