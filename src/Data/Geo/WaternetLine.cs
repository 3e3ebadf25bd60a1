namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A waternet line: the level where the pore pressure follows its head line.
    /// </summary>
    public class WaternetLine : GeometryPointString
    {
        private HeadLine headLine;

        /// <summary>
        /// Gets or sets the head line of this waternet line.
        /// </summary>
        public HeadLine HeadLine
        {
            get { return headLine; }
            set { headLine = value; }
        }
    }
}
