using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Schedule.Tests
{
	/// <summary>
	/// A Schedule hosted in an 800x600 form, as a caller holds it, with its protected input and paint reachable.
	/// </summary>
	internal class TestSchedule : Janus.Windows.Schedule.Schedule, IDisposable
	{
		private Form form;

		internal TestSchedule(ScheduleView view, DateTime date)
		{
			this.form = new Form();
			this.form.ClientSize = new Size(800, 600);
			this.Dock = DockStyle.Fill;
			this.form.Controls.Add(this);
			this.View = view;
			this.Date = date;
			this.form.Show();
			this.Layout();
		}

		internal ScheduleAppointment Add(DateTime start, DateTime end, string text)
		{
			ScheduleAppointment appointment = new ScheduleAppointment(start, end, text);
			this.Appointments.Add(appointment);
			return appointment;
		}

		/// <summary>
		/// Paints the control into a bitmap, which lays out the view first.
		/// </summary>
		internal Bitmap Layout()
		{
			Bitmap bitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				this.OnPaint(new PaintEventArgs(graphics, this.ClientRectangle));
			}
			return bitmap;
		}

		/// <summary>
		/// The shown items of a pool ("appointmentItems" or "allDayItems").
		/// </summary>
		internal AppointmentItem[] Items(string pool)
		{
			ArrayList shown = new ArrayList();
			foreach (AppointmentItem item in (ArrayList)this.Field(pool))
			{
				if (item.IsInUse() && !item.Bounds.IsEmpty)
				{
					shown.Add(item);
				}
			}
			return (AppointmentItem[])shown.ToArray(typeof(AppointmentItem));
		}

		internal AppointmentItem Item(string text)
		{
			foreach (string pool in new string[] { "appointmentItems", "allDayItems" })
			{
				foreach (AppointmentItem item in this.Items(pool))
				{
					if (item.Appointment.Text == text)
					{
						return item;
					}
				}
			}
			return null;
		}

		internal ScheduleColumnCollection Columns
		{
			get { return (ScheduleColumnCollection)this.Field("columns"); }
		}

		internal object Field(string name)
		{
			return typeof(Janus.Windows.Schedule.Schedule).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
		}

		/// <summary>
		/// Clicks at a point with Shift or Control held, as Mono's keyboard state reports them to Control.ModifierKeys.
		/// </summary>
		internal void MouseDownAt(int x, int y, Keys modifiers)
		{
			Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
			keys[0x10] = (byte)((modifiers & Keys.Shift) != 0 ? 0x80 : 0);
			keys[0x11] = (byte)((modifiers & Keys.Control) != 0 ? 0x80 : 0);
			this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			keys[0x10] = 0;
			keys[0x11] = 0;
		}

		/// <summary>
		/// Presses the left button at a point and holds it, as a drag begins.
		/// </summary>
		internal void PressAt(int x, int y)
		{
			this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		/// <summary>
		/// Drops what is being dragged at a point of the control, as DoDragDrop does when the button is released.
		/// </summary>
		internal void DropAt(Point point, object data, DragDropEffects effect)
		{
			Point screen = this.PointToScreen(point);
			this.OnDragDrop(new DragEventArgs(new DataObject(data), 0, screen.X, screen.Y, DragDropEffects.All, effect));
		}

		/// <summary>
		/// Presses a key; an arrow reaches OnKeyDown only when IsInputKey takes it, else the form would move the focus.
		/// </summary>
		internal void Key(Keys key)
		{
			if ((key & Keys.KeyCode) < Keys.Left || (key & Keys.KeyCode) > Keys.Down || this.IsInputKey(key))
			{
				this.OnKeyDown(new KeyEventArgs(key));
			}
		}

		internal void Type(char character)
		{
			this.OnKeyPress(new KeyPressEventArgs(character));
		}

		void IDisposable.Dispose()
		{
			this.form.Dispose();
		}
	}
}
