namespace Janus.Windows.Common.Layouts
{
	/// <summary>
	/// Marks a control whose layout can be saved to and loaded from XML.
	/// </summary>
	public interface IJanusXmlLayoutsSupport
	{
	}
}
