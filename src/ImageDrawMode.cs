namespace Janus.Windows.Schedule
{
	/// <summary>
	/// How an image is placed in its area.
	/// </summary>
	public enum ImageDrawMode
	{
		Centered,
		Stretched,
		Tiled,
	}
}
