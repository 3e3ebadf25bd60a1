namespace Quarovan.WTIStability.Calculation
{
    using Data;
    using Data.Geo;
    using Data.Standard;

    /// <summary>
    /// Specifies methods to validate a sliding curve.
    /// </summary>
    public interface ISlidingCurveValidator
	{
	   /// <summary>
       /// Indicates whether a sliding curve is valid.
       /// </summary>
       /// <param name="slidingCurve"></param>
       /// <returns></returns>
       bool IsValid(SlidingCurve slidingCurve);

       /// <summary>
       /// Indicates whether the slices of a sliding curve have to be filled.
       /// </summary>
       bool SlicesMustBeFilled();
	}
}
