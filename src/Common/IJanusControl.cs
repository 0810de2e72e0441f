namespace Janus.Windows.Common
{
	/// <summary>
	/// Marks the controls of this library.
	/// </summary>
	public interface IJanusControl
	{
	}
}
