/*
 * Gathers StressData entries in the order they are added. AddStressPoint appends to
 * StressDataList, whose reference is fixed while its contents can still change.
 */
using System.Collections.Generic;

namespace Quarovan.WTIStability.Calculation
{
    public class StressesOnVertical
    {
        public void AddStressPoint(StressData stressData)
        {
            StressDataList.Add(stressData);
        }         

        public readonly List<StressData> StressDataList = new List<StressData>();       
	}
}
