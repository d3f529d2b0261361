/*
 * Enumerates social service choices: TWITTER, FB, or ALL of them together.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Internal
{
    public enum eSocialServiceType
    {
        TWITTER,
        FB,
        ALL
    }
}
