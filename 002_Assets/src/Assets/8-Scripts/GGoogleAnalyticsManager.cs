/*
 * Declares a class deriving from GSingletonMono that adds no members.
 */
using UnityEngine;
using VoxelBusters.DesignPatterns;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class GGoogleAnalyticsManager : GSingletonMono<GGoogleAnalyticsManager>
{
}
