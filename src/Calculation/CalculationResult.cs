namespace Quarovan.WTIStability.Calculation
{ 
	    /// <summary>
    /// Possible results of a GeneralResult basis caculation.
    /// </summary>
    public enum CalculationResult
	{
        /// <summary>
        /// Sentinel placed below Succeeded = 0. The members after Succeeded are numbered 1 upward
        /// in order, so inserting one shifts the numeric value of every later member.
        /// </summary>
        NoRun = -1,

        /// <summary>
        /// Indicates that the calculation succeeded.
        /// </summary>
        Succeeded = 0,

        /// <summary>
        /// Indicates that no input is available for running the calculation.
        /// </summary>
        NoInput,

        /// <summary>
        /// Indicates that no license is available for the calculation.
        /// </summary>
        NoLicense,

        /// <summary>
        /// Indicates that the user aborted the calculation.
        /// </summary>
        UserAbort,

        /// <summary>
        /// Indicates that the input structure is not valid.
        /// </summary>
        InvalidInputStructure,

        /// <summary>
        /// Indicates that the input data is not valid.
        /// </summary>
        InvalidInputData,

        /// <summary>
        /// Indicates that the calculation failed.
        /// </summary>
        RunFailed,

        /// <summary>
        /// Indicates an unexpected error.
        /// </summary>
        UnexpectedError,
    };
}
