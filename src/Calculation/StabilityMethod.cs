/*
 * Lists the stability calculation methods, each tagged with a localized description key.
 */
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
	/// <summary>
    /// Available stability calculation methods.
    /// </summary>
	public enum StabilityMethod : int
	{
	    /// <summary>
	    /// Values are implicit, so Bishop is 0, Spencer 1 and UpliftVan 2.
	    /// </summary>
	    [LocalizedDescription("Bishop")] Bishop,

	    [LocalizedDescription("Spencer")] Spencer,

	    [LocalizedDescription("UpliftVan")] UpliftVan
	}
}
