/*
 * Toolbar commands as bit flags that can be combined.
 */
namespace Janus.Windows.Schedule.Design
{
	using System;
	using System.Windows.Forms;

	[Flags]
	internal enum ToolbarOptions
	{
		None = 0,
		Add = 1,
		Remove = 2,
		Clear = 4,
		MoveUp = 8,
		MoveDown = 16,
		RetrieveStructure = 32,
		/// <summary>
		/// All sets every bit from 1 through 32, giving the value 63.
		/// </summary>
		All = Add|Remove|Clear|MoveUp|MoveDown|RetrieveStructure,
	}
}
