using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
	
/// <summary>
    /// Possible types of a pre-stress calculation.
    /// </summary>
    public enum PreStressType
    {
      /// <summary>
       /// 3-3 Pore pressure distribution based on equivalent pore pressure method.
       /// </summary>
       [LocalizedDescription("PsPop")] PsPop,

       /// <summary>
       /// 3-4 Pore pressure distribution based on preconsolidation method.
       /// </summary>
       [LocalizedDescription("PsPreConStress")] PsPreConStress, 
       
       /// <summary>
       /// 3-5 Pore pressure distribution based on over consolidation ratio.
       /// </summary>
       [LocalizedDescription("PsOcr")] PsOcr         
    }
}
