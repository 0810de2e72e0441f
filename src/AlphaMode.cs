namespace Janus.Windows.Schedule
{
	/// <summary>
	/// How a colour's transparency is taken: Empty uses the default, Opaque draws it solid, Transparent uses the alpha level.
	/// </summary>
	public enum AlphaMode
	{
		Empty,
		Opaque,
		Transparent,
	}
}
