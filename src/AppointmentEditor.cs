using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The in-place text box that edits an appointment's text.
	/// </summary>
	internal class AppointmentEditor
	{
		private Schedule schedule;
		private TextBox textBox;
		private ScheduleAppointment appointment;

		/// <summary>
		/// Shows a focused text box with the appointment's text at the given bounds of the Schedule.
		/// </summary>
		public AppointmentEditor(Schedule schedule, ScheduleAppointment appointment, Rectangle bounds, string text)
		{
			this.schedule = schedule;
			this.appointment = appointment;
			this.textBox = new TextBox();
			this.textBox.Multiline = true;
			this.textBox.AcceptsReturn = true;
			this.textBox.WordWrap = true;
			this.textBox.BorderStyle = BorderStyle.None;
			this.textBox.Bounds = bounds;
			this.textBox.Text = text;
			this.textBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
			this.textBox.KeyDown += new KeyEventHandler(this.OnKeyDown);
			schedule.Controls.Add(this.textBox);
			this.textBox.BringToFront();
			this.textBox.Focus();
			this.textBox.SelectionStart = this.textBox.TextLength;
		}

		/// <summary>
		/// Gets the text box.
		/// </summary>
		public TextBox TextBox
		{
			get
			{
				return this.textBox;
			}
		}

		/// <summary>
		/// Gets the appointment whose text is edited.
		/// </summary>
		public ScheduleAppointment Appointment
		{
			get
			{
				return this.appointment;
			}
		}

		/// <summary>
		/// Removes the text box from the Schedule and disposes it.
		/// </summary>
		public void Close()
		{
			bool focused = this.textBox.Focused;
			this.schedule.Controls.Remove(this.textBox);
			this.textBox.Dispose();
			if (focused)
			{
				this.schedule.Focus();
			}
		}

		/// <summary>
		/// Makes Escape reach KeyDown even when the form has a cancel button.
		/// </summary>
		private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// Enter without Shift ends the edit, Escape cancels it; both after the key is handled.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && !e.Shift)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				this.schedule.BeginInvoke(new MethodInvoker(this.EndEdit));
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				this.schedule.BeginInvoke(new MethodInvoker(this.CancelEdit));
			}
		}

		/// <summary>
		/// Ends the edit, keeping the text.
		/// </summary>
		private void EndEdit()
		{
			this.schedule.EndEdit();
		}

		/// <summary>
		/// Ends the edit, dropping the text.
		/// </summary>
		private void CancelEdit()
		{
			this.schedule.EndEdit(true);
		}
	}
}
