/*
 * Swaps the world map shown on screen. ChangeMap shows this loading object and runs OnLoading,
 * which waits a frame, hands the map id to PWorldMapManager and calls its Init. OnLoading then
 * hides the object one frame later. Load destroys the current map, instantiates
 * "Prefabs/Worldmap/Map-<id>" under the first UIRoot and points the drag regions at the new map's
 * scroll views.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;

public class PUIWorldMapLoading : PUIBase {
    public PUIWorldmap uiWorldmap { get; set; }

    private UIDragScrollView[] m_uiDragScrollViews = null;
    public UIDragScrollView[] uiDragScrollViews {
        get {
            // Looked up once by scene path and then cached, so drag regions added later are not
            // picked up.
            if (null == m_uiDragScrollViews) {
                GameObject goDragRegion = GameObject.Find("UI Root (2D)/Drag region (Map)");
                m_uiDragScrollViews = goDragRegion.GetComponentsInChildren<UIDragScrollView>();
            }
            return m_uiDragScrollViews;
        }
    }

    public void ChangeMap(int id)
    {
        // Ignores calls while a load is running. The object must be active before StartCoroutine
        // can run on it.
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        StartCoroutine(OnLoading(id));
    }

    public PUIWorldmap Load(int id)
    {
        if (null != uiWorldmap)
            Destroy(uiWorldmap.gameObject);

        GameObject prefab = Instantiate(Resources.Load("Prefabs/Worldmap/Map-" + id)) as GameObject;
        if (null != prefab)
        {
            if (null != (uiWorldmap = prefab.GetComponent<PUIWorldmap>()))
            {
                Transform tm = uiWorldmap.transform;
                tm.parent = UIRoot.list[0].transform;
                tm.localPosition = Vector3.zero;
                tm.localRotation = Quaternion.identity;
                tm.localScale = Vector3.one;

                // Index i pairs the two arrays, so the map needs at least as many scroll views as
                // there are drag regions.
                for (int i=0; i<uiDragScrollViews.Length; ++i)
                    uiDragScrollViews[i].scrollView = uiWorldmap.uiScrollViews[i];
            }
        }
        return uiWorldmap;
    }

    IEnumerator OnLoading(int id)
    {
        yield return null;
        GSingletonMono<PWorldMapManager>.Inst.updateScrollPos = false;
        GSingletonMono<PWorldMapManager>.Inst.worldMapID = id;
        GSingletonMono<PWorldMapManager>.Inst.Init();
        yield return null;
        gameObject.SetActive(false);
    }
}
