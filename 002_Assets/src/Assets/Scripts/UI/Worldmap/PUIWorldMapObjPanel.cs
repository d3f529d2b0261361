/*
 * Shows or hides world-map objects each frame by whether they are vertically on screen, and marks
 * them cleared by id. Awake collects the children of every child named "HorGroup" under tmParent
 * for the visibility test. When clearObject is set, it also groups their "Position" children by an
 * id parsed from the name. SetClear and OnClear then apply the clear state to every object in one
 * id's group.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;

public class PUIWorldMapObjPanel : PUIBase {
    List<GameObject> m_listObject = new List<GameObject>();
    Dictionary<string, List<PUIWorldMapObject>> m_hashObject = new Dictionary<string, List<PUIWorldMapObject>>();
    public Transform tmParent;
    public bool clearObject;
    public float viewportAddGap = 0.15f;

    public override void Awake() {
        base.Awake();
        // Without an assigned parent, the panel's own children are scanned.
        if (null == tmParent)
            tmParent = transform;

        for (int a = 0; a < tmParent.childCount; ++a) {
            Transform tm = tmParent.GetChild(a);

            if (!tm.name.Equals("HorGroup"))
                continue;

            _UpdateObject(tm);
        }
    }

    void Update() {
        Camera cam = UICamera.first.cachedCamera;
        if (null == cam)
            return;
        for (int a = 0, b = m_listObject.Count; a < b; ++a) {
            // Only objects collected in Awake are toggled; children added later are not tracked.
            m_listObject[a].SetActive(IsViewIn(cam, m_listObject[a].transform.position, viewportAddGap));
        }
    }

    public void SetClear(string id, bool IsClear, bool IsAnimation) {
        List<PUIWorldMapObject> listObject = null;
        if (m_hashObject.TryGetValue(id, out listObject)) {
            for (int a = 0, b = listObject.Count; a < b; ++a) {
                listObject[a].SetClear(IsClear, IsAnimation);
            }
        }
    }

    /// <summary>
    /// Meant to run as a coroutine: it waits the configured delay after each object, the last
    /// included, so the clears appear one by one.
    /// </summary>
    public IEnumerator OnClear(string id, bool IsClear, bool IsAnimation) {
        List<PUIWorldMapObject> listObject = null;
        if (m_hashObject.TryGetValue(id, out listObject)) {
            for (int a = 0, b = listObject.Count; a < b; ++a) {
                listObject[a].SetClear(IsClear, IsAnimation);
                yield return new WaitForSeconds(PConfig.WORLDMAP_CLEAR_OBJECT_DELAY);
            }
        }
    }

    void _UpdateObject(Transform tm) {
        for (int a = 0; a < tm.childCount; ++a) {
            Transform child = tm.GetChild(a);
            GameObject go = child.gameObject;
            m_listObject.Add(go);

            if (clearObject)
                _UpdateClearObject(child);
        }
    }

    void _UpdateClearObject(Transform tm) {
        for (int a = 0; a < tm.childCount; ++a) {
            Transform child = tm.GetChild(a);
            GameObject go = child.gameObject;
            if (child.name.StartsWith("Position")) {
                string[] names = child.name.Split('-');
                List<PUIWorldMapObject> listObject = null;
                // For example, "Position-Lock-3" gives id "Lock3", and "Position-12" gives "12".
                string id = (names[1].Equals("Lock")) ? names[1] + names[2] : names[1];

                if (!m_hashObject.TryGetValue(id, out listObject)) {
                    listObject = new List<PUIWorldMapObject>();
                    m_hashObject.Add(id, listObject);
                }

                PUIWorldMapObject uiMapObj = go.GetComponent<PUIWorldMapObject>();
                if (null == uiMapObj)
                    uiMapObj = go.AddComponent<PUIWorldMapObject>();
                listObject.Add(uiMapObj);
            }
        }
    }

    /// <summary>
    /// Only viewport y is tested; x is ignored. With a gap of 0.15, y from -0.15 to 1.15 counts as
    /// in view.
    /// </summary>
    public static bool IsViewIn(Camera cam, Vector3 vPos, float fViewGap) {
        Vector3 vn = cam.WorldToViewportPoint(vPos);
        if (-fViewGap > vn.y || 1.0f + fViewGap < vn.y)
            return false;

        return true;
    }
}
