/*
 * Declares a two-member enum whose values are TOP and BOTTOM.
 */
using UnityEngine;

namespace VoxelBusters.Utility
{
    public enum eInspectorButtonPosition
    {
        /// <summary>
        /// TOP is 0, so an unassigned field of this type reads as TOP.
        /// </summary>
        TOP,
        BOTTOM
    }
}
