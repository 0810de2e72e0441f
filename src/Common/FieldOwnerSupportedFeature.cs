namespace Janus.Windows.Common
{
	/// <summary>
	/// The features a field owner may support.
	/// </summary>
	public enum FieldOwnerSupportedFeature
	{
		Fields,
		FilterCondition,
		FormatConditions,
		StoredFilterConditions,
	}
}
