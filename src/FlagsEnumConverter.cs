using System;
using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Converts enum properties whose values combine as flags to and from text.
	/// </summary>
	public class FlagsEnumConverter : EnumConverter
	{
		/// <summary>
		/// Creates a converter for the given enum type.
		/// </summary>
		public FlagsEnumConverter(Type type) : base(type)
		{
		}
	}
}
