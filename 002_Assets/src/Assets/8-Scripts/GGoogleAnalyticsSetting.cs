/*
 * A MonoBehaviour holding one Object reference, GAv4, with an empty Awake.
 */
using UnityEngine;

public class GGoogleAnalyticsSetting : MonoBehaviour
{
    public Object GAv4;
    
    public void Awake()
    {
    }
}
