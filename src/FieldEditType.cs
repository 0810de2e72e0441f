namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The change made to the field collection.
	/// </summary>
	internal enum FieldEditType
	{
		Add,
		Remove,
		Clear,
	}
}
