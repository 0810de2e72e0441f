using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The day view's top area: the date headers, the owner headers when grouping (else the current owner's header),
	/// and the appointments of a day or more.
	/// It lies at the Schedule's top-left corner, so its coordinates are the Schedule's.
	/// </summary>
	internal class AllDayPanel : Control
	{
		private Schedule schedule;
		private int columnWidth;
		private bool itemsLaidOut;
		private Button previousButton;
		private Button nextButton;

		/// <summary>
		/// The day columns under the date headers.
		/// </summary>
		internal ArrayList columns = new ArrayList();

		/// <summary>
		/// Creates the panel of a Schedule.
		/// </summary>
		internal AllDayPanel(Schedule schedule)
		{
			this.schedule = schedule;
			base.TabStop = false;
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.previousButton = this.CreateButton(0);
			this.nextButton = this.CreateButton(1);
		}

		/// <summary>
		/// Gets or sets the width of one day column.
		/// </summary>
		internal int ColumnWidth
		{
			get { return this.columnWidth; }
			set { this.columnWidth = value; }
		}

		/// <summary>
		/// Gets or sets whether the all-day appointments have been laid out.
		/// </summary>
		internal bool ItemsLaidOut
		{
			get { return this.itemsLaidOut; }
			set { this.itemsLaidOut = value; }
		}

		/// <summary>
		/// Shows new dates in the headers.
		/// </summary>
		internal void SetDates(DateCollection dates)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Shows or hides the buttons that move the day view a day back and forward.
		/// </summary>
		internal void ShowNavigationButtons(bool show)
		{
			this.previousButton.Visible = show;
			this.nextButton.Visible = show;
		}

		private Button CreateButton(int index)
		{
			Button button = new Button();
			button.TabStop = false;
			button.Visible = false;
			button.Bounds = new Rectangle(2 + index * 26, 1, 24, this.schedule.Font.Height + 6);
			button.Click += new EventHandler(this.OnNavigationClick);
			button.Paint += new PaintEventHandler(this.OnNavigationPaint);
			this.Controls.Add(button);
			return button;
		}

		private void OnNavigationPaint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawScrollButton(e.Graphics, ((Control)sender).ClientRectangle, sender == this.previousButton ? ScrollButton.Left : ScrollButton.Right, ButtonState.Normal);
		}

		private void OnNavigationClick(object sender, EventArgs e)
		{
			if (sender == this.previousButton)
			{
				this.schedule.MovePrevious();
			}
			else
			{
				this.schedule.MoveNext();
			}
		}

		/// <summary>
		/// A press on the owner header opens the owner list; other presses go on to the Schedule.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!this.schedule.ClickOwnerHeader(e.Location))
			{
				base.OnMouseDown(e);
			}
		}

		/// <summary>
		/// Paints the headers and the all-day appointments through the Schedule.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			this.schedule.PaintAllDayPanel(e.Graphics);
		}
	}
}
