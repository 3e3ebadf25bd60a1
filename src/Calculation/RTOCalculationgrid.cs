namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Prepares the tangent lines of the grid search.
    /// </summary>
    public class RTOCalculationgrid
    {
        /// <summary>
        /// Creates the grid for a model; CreateGrid prepares it.
        /// </summary>
        /// <param name="stabilityModel">The model.</param>
        public RTOCalculationgrid(StabilityModel stabilityModel)
        {
        }

        /// <summary>
        /// Marks the tangent lines of the slip circle and the Uplift-Van plane automatic when SlipCircle.Auto is set and
        /// fills their levels: the soil layer boundaries below the surface at the middle of the grids when automatic,
        /// else TangentLineNumber levels from the top tangent line down to the bottom one.
        /// </summary>
        /// <param name="model">The model whose tangent lines are prepared.</param>
        public void CreateGrid(StabilityModel model)
        {
            SlipCircleGrid grid = model.SlipCircle.SlipCircleGrid;
            FillTangentLine(model, model.SlipCircle.SlipCircleTangentLine, 0.5 * (grid.GridXLeft + grid.GridXRight));
            SlipPlaneUpliftVan upliftVan = model.SlipPlaneUpliftVan;
            FillTangentLine(model, upliftVan.SlipPlaneTangentLine,
                            0.5 * (upliftVan.SlipPlaneLeftGrid.GridXLeft + upliftVan.SlipPlaneRightGrid.GridXRight));
        }

        private static void FillTangentLine(StabilityModel model, SlipCircleTangentLine tangentLine, double x)
        {
            // Both tangent lines follow SlipCircle.Auto, the Uplift-Van one included. Clearing
            // first keeps repeated calls from piling up levels.
            tangentLine.IsAutomaticGrid = model.SlipCircle.Auto;
            tangentLine.BoundaryHeights.Clear();
            if (tangentLine.IsAutomaticGrid)
            {
                var layers = model.SoilProfile.GetSoilProfile1D(x).Layers;
                // Starts at 1, so the top of the uppermost layer is skipped and only the
                // boundaries between layers become levels.
                for (int i = 1; i < layers.Count; i++)
                {
                    tangentLine.BoundaryHeights.Add(new BoundaryHeight { Height = layers[i].TopLevel });
                }
                return;
            }
            // Example: top 2, bottom -4 and number 4 give step 2 and levels 2, 0, -2, -4. A number
            // of 1 gives only the top level; 0 or less gives no levels.
            double step = tangentLine.TangentLineNumber > 1
                              ? (tangentLine.TangentLineZTop - tangentLine.TangentLineZBottom) / (tangentLine.TangentLineNumber - 1)
                              : 0.0;
            for (int i = 0; i < tangentLine.TangentLineNumber; i++)
            {
                tangentLine.BoundaryHeights.Add(new BoundaryHeight { Height = tangentLine.TangentLineZTop - i * step });
            }
        }
    }
}
