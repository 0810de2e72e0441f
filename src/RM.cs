using System.Resources;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Reads the control's message strings from the embedded RM resources.
	/// </summary>
	internal static class RM
	{
		private static readonly ResourceManager resources = new ResourceManager(typeof(RM).FullName, typeof(RM).Assembly);

		/// <summary>
		/// Gets the message stored under name, in the current UI culture.
		/// </summary>
		internal static string GetString(string name)
		{
			return RM.resources.GetString(name);
		}
	}
}
