using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A control with a vertical and a horizontal scroll bar as child controls.
	/// </summary>
	public class ScrollableBase : Control
	{
		private VScrollBar verticalBar;
		private HScrollBar horizontalBar;
		private ScrollState verticalState;
		private ScrollState horizontalState;
		private bool redrawSuspended;

		/// <summary>
		/// Creates the control with both scroll bars hidden.
		/// </summary>
		public ScrollableBase()
		{
			this.horizontalBar = new HScrollBar();
			this.horizontalBar.Dock = DockStyle.Bottom;
			this.horizontalState = new ScrollState(this, this.horizontalBar);
			this.verticalBar = new VScrollBar();
			this.verticalBar.Dock = DockStyle.Right;
			this.verticalState = new ScrollState(this, this.verticalBar);
			this.Controls.Add(this.horizontalBar);
			this.Controls.Add(this.verticalBar);
		}

		/// <summary>
		/// Sets whether painting is suspended.
		/// </summary>
		public bool SuspendRedraw
		{
			set
			{
				this.redrawSuspended = value;
			}
		}

		/// <summary>
		/// Gets whether painting is suspended; derived controls skip their painting while it is true.
		/// </summary>
		protected bool IsRedrawSuspended
		{
			get
			{
				return this.redrawSuspended;
			}
		}

		/// <summary>
		/// Gets the client area less each visible scroll bar: the room beside the bars.
		/// </summary>
		public new Rectangle ClientRectangle
		{
			get
			{
				Rectangle area = base.ClientRectangle;
				area.Width -= this.verticalState.Visible ? this.verticalBar.Width : 0;
				area.Height -= this.horizontalState.Visible ? this.horizontalBar.Height : 0;
				return area;
			}
		}

		/// <summary>
		/// Gets the state of the vertical scroll bar.
		/// </summary>
		public ScrollState GetScrollState()
		{
			return this.verticalState;
		}

		/// <summary>
		/// Gets the state of the horizontal scroll bar.
		/// </summary>
		internal ScrollState GetHorizontalScrollState()
		{
			return this.horizontalState;
		}

		/// <summary>
		/// Sets the range, page size and value of the vertical scroll bar.
		/// </summary>
		public void SetScrollRange(int min, int max, int page, int value)
		{
			this.verticalState.SetRange(min, max, page, value);
		}

		/// <summary>
		/// Shows or hides the vertical scroll bar.
		/// </summary>
		public void ShowScrollBar(bool show)
		{
			this.verticalState.Visible = show;
		}

		/// <summary>
		/// Gets whether the vertical scroll bar is shown.
		/// </summary>
		public bool IsScrollBarVisible()
		{
			return this.verticalState.Visible;
		}

		/// <summary>
		/// Called when a scroll value changes, by the user or through SetValue.
		/// </summary>
		protected virtual void OnScrollValueChanged(ScrollState state, ScrollEventType type)
		{
		}

		/// <summary>
		/// Raises the scroll notification for a scroll state of this control.
		/// </summary>
		internal void RaiseScrollValueChanged(ScrollState state, ScrollEventType type)
		{
			this.OnScrollValueChanged(state, type);
		}

		/// <summary>
		/// Paints the control unless painting is suspended.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (!this.redrawSuspended)
			{
				base.OnPaint(e);
			}
		}
	}
}
