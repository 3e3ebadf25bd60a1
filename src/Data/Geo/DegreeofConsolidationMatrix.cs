using System.Collections;
using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The degrees of consolidation of soil layers under consolidators such as uniform loads.
    /// </summary>
    public class DegreeofConsolidationMatrix
    {
        private readonly List<object> consolidators = new List<object>();
        private readonly List<object> consolidated = new List<object>();
        private readonly List<ConsolidationValue> consolidationValues = new List<ConsolidationValue>();

        /// <summary>
        /// Gets the consolidators, such as uniform loads.
        /// </summary>
        public List<object> Consolidators
        {
            get { return consolidators; }
        }

        /// <summary>
        /// Gets the consolidated soil layers; an element that is a collection of layers stands for each of its layers.
        /// </summary>
        public List<object> Consolidated
        {
            get { return consolidated; }
        }

        /// <summary>
        /// Gets one value for each consolidator and layer, consolidator by consolidator, each layer in order;
        /// values made before are kept.
        /// </summary>
        public List<ConsolidationValue> ConsolidationValues
        {
            get
            {
                var values = new List<ConsolidationValue>();
                foreach (object consolidator in consolidators)
                {
                    foreach (object layer in GetLayers())
                    {
                        values.Add(Find(consolidationValues, consolidator, layer));
                    }
                }
                consolidationValues.Clear();
                consolidationValues.AddRange(values);
                return consolidationValues;
            }
        }

        /// <summary>
        /// Gets the degree of consolidation of a layer under a consolidator.
        /// </summary>
        /// <param name="consolidator">The consolidator.</param>
        /// <param name="layer">The layer.</param>
        /// <returns>The value; a fully consolidated one when the matrix does not hold the pair.</returns>
        public ConsolidationValue GetConsolidationValue(object consolidator, object layer)
        {
            return Find(ConsolidationValues, consolidator, layer);
        }

        private static ConsolidationValue Find(List<ConsolidationValue> values, object consolidator, object layer)
        {
            return values.Find(value => value.Consolidator == consolidator && value.Consolidated == layer) ??
                   new ConsolidationValue { Consolidator = consolidator, Consolidated = layer };
        }

        private List<object> GetLayers()
        {
            var layers = new List<object>();
            foreach (object element in consolidated)
            {
                var collection = element as IEnumerable;
                if (collection != null)
                {
                    foreach (object layer in collection)
                    {
                        layers.Add(layer);
                    }
                }
                else
                {
                    layers.Add(element);
                }
            }
            return layers;
        }
    }
}
