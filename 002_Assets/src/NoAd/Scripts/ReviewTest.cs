/*
 * Opens the store page for the app's configured store identifier.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ReviewTest : MonoBehaviour
{
    void OnClick()
    {
        NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
    }
}
