/*
 * Singleton MonoBehaviour with no members of its own yet.
 */
using UnityEngine;

public class UnityAdsRewaredManager : GSingletonMono<UnityAdsRewaredManager> {

}
