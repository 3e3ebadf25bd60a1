namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Kinds of log messages.
    /// </summary>
    public enum LogMessageType
    {
        /// <summary>
        /// An error: the calculation could not give a result.
        /// </summary>
        Error,

        /// <summary>
        /// A warning: the calculation went on with an assumption.
        /// </summary>
        Warning,

        /// <summary>
        /// Information only.
        /// </summary>
        Info
    }
}
