/*
 * Designer page contract: edits a Schedule, commits changes, and raises SelectTab.
 */
namespace Janus.Windows.Schedule.Design
{
	using System;
	using Janus.Windows.Schedule;

	internal interface IScheduleEditorPage
	{
		Schedule Schedule
		{
			get;
			set;
		}
		bool CommitChanges();
		event EventHandler SelectTab;
	}
}
