using System;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The range, page size and value of one scroll bar of a ScrollableBase.
	/// </summary>
	public class ScrollState
	{
		private ScrollableBase owner;
		private ScrollBar bar;
		private bool visible;

		/// <summary>
		/// Wraps a hidden scroll bar of the given control.
		/// </summary>
		internal ScrollState(ScrollableBase owner, ScrollBar bar)
		{
			this.owner = owner;
			this.bar = bar;
			this.bar.TabStop = false;
			this.bar.SmallChange = 1;
			this.bar.Visible = false;
			this.bar.Scroll += new ScrollEventHandler(this.OnBarScroll);
			this.bar.GotFocus += new EventHandler(this.OnBarGotFocus);
		}

		/// <summary>
		/// Gets or sets whether the scroll bar is shown.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				this.bar.Visible = value;
			}
		}

		/// <summary>
		/// Gets the scroll value.
		/// </summary>
		public int GetValue()
		{
			return this.bar.Value;
		}

		/// <summary>
		/// Sets the scroll value, clamped to the range, and notifies the owner.
		/// </summary>
		public void SetValue(int value)
		{
			this.bar.Value = this.Clamp(value);
			this.owner.RaiseScrollValueChanged(this, ScrollEventType.EndScroll);
		}

		/// <summary>
		/// Gets the page size.
		/// </summary>
		internal int GetPageSize()
		{
			return this.bar.LargeChange;
		}

		/// <summary>
		/// Sets the range, page size and value without notifying the owner.
		/// </summary>
		public void SetRange(int min, int max, int page, int value)
		{
			this.bar.Maximum = Math.Max(min, max);
			this.bar.Minimum = min;
			this.bar.LargeChange = Math.Max(1, page);
			this.bar.Value = this.Clamp(value);
		}

		/// <summary>
		/// Limits a value to Minimum..Maximum - page + 1.
		/// </summary>
		private int Clamp(int value)
		{
			int last = Math.Max(this.bar.Minimum, this.bar.Maximum - this.bar.LargeChange + 1);
			return Math.Max(this.bar.Minimum, Math.Min(last, value));
		}

		/// <summary>
		/// Hands the keyboard focus back to the owner when a click on the bar takes it.
		/// </summary>
		private void OnBarGotFocus(object sender, EventArgs e)
		{
			this.owner.Focus();
		}

		/// <summary>
		/// Applies a user scroll at once and notifies the owner with its type.
		/// </summary>
		private void OnBarScroll(object sender, ScrollEventArgs e)
		{
			this.bar.Value = this.Clamp(e.NewValue);
			this.owner.RaiseScrollValueChanged(this, e.Type);
			e.NewValue = this.bar.Value;
		}
	}
}
