using System.Collections;

namespace Janus.Windows.Common
{
	/// <summary>
	/// A control that owns fields, filter and format conditions, as seen by the shared editors.
	/// </summary>
	public interface IJanusFieldOwner
	{
		/// <summary>
		/// Tells whether the owner supports a feature.
		/// </summary>
		bool Supports(FieldOwnerSupportedFeature feature);

		/// <summary>
		/// Gets the control that owns the fields.
		/// </summary>
		IJanusControl Owner { get; }

		/// <summary>
		/// Gets the fields.
		/// </summary>
		IList Fields { get; }

		/// <summary>
		/// Gets or sets the filter condition applied to the owner.
		/// </summary>
		IJanusFilterCondition FilterCondition { get; set; }

		/// <summary>
		/// Gets the format conditions.
		/// </summary>
		IList FormatConditions { get; }

		/// <summary>
		/// Gets the group totals.
		/// </summary>
		IList GroupHeaderTotals { get; }

		/// <summary>
		/// Gets the groups.
		/// </summary>
		IList Groups { get; }

		/// <summary>
		/// Gets the sort keys.
		/// </summary>
		IList SortKeys { get; }

		/// <summary>
		/// Gets the stored filter conditions.
		/// </summary>
		IList StoredFilterConditions { get; }

		/// <summary>
		/// Gets whether the owner has child owners.
		/// </summary>
		bool HasChildren { get; }

		/// <summary>
		/// Gets the child owners.
		/// </summary>
		IList Children { get; }
	}
}
