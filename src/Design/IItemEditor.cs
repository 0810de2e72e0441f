/*
 * Contract for a design-time editor that edits one selected object, commits changes, and reports
 * changes through events.
 */
namespace Janus.Windows.Schedule.Design
{
	using System;
	using System.Drawing;

	internal interface IItemEditor
	{
		object SelectedObject
		{
			get;
			set;
		}
		bool CommitChanges();
		bool Support(ToolbarOptions option);
		Image ItemImage
		{
			get;
			set;
		}
		event EventHandler SelectedObjectChanged;
		event EventHandler RefreshTree;
	}
}
