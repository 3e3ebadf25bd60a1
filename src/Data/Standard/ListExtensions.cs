using System;
using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Helpers for lists.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Sorts a list in place by the comparison of its items.
        /// </summary>
        /// <param name="list">The list to sort.</param>
        public static void Sort<T>(List<T> list) where T : IComparable<T>
        {
            list.Sort();
        }
    }
}
