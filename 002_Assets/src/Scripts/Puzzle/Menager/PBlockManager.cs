/*
 * Builds a grid puzzle board from a stage map and answers the board queries that the rest of the
 * game makes during play. Init loads the map and then runs LoadSlot, LoadBlock and LoadTile in
 * that order, because items are placed into the slot array LoadSlot creates and the decoration
 * pass checks that array. Reset rebuilds the items from the map, and Release destroys everything
 * the loaders instantiated. Each cell lives in m_slots at index x + y * width and is null where
 * the map has no cell. Several methods return or fill reused member lists, such as m_listHint,
 * m_listSearchTemp and m_listSlotTemp, so a returned list is only valid until the next call that
 * reuses it.
 */
using GExtensions;
using System.Collections.Generic;
using UnityEngine;

public class PBlockManager : GSingletonMono<PBlockManager>
{
    #region Member
    /// <summary>
    /// Axis used by the run searches. Total is used as "no direction chosen" in _GetSameItemCount,
    /// and _GetGetSameItemOffset treats every value other than Horz as vertical.
    /// </summary>
    public enum E_SERACH_DIR { Horz = 0, Vert, Total }

    /// <summary>
    /// Side of a slot that a wall closes. Total means no side; _EnableSlotWall returns false for
    /// it.
    /// </summary>
    public enum E_WALL { Left = 0, Right, Top, Bottom, Total }

    /// <summary>
    /// Stage data filled by Init through Load. Its width, height and row-major data array drive
    /// every loop here, and a data value of 0 marks a cell with no slot.
    /// </summary>
    private PMapData m_map = new PMapData();

    /// <summary>
    /// Row-major board of width * height entries, indexed x + y * width. Holes stay null, so every
    /// walk over it checks for null first.
    /// </summary>
    private PBlockSlot[] m_slots;
    /// <summary>
    /// Per column, the PetMaker object placed on that column's generating slot; null for columns
    /// without one. Release destroys these.
    /// </summary>
    private GameObject[] m_goCreateBG;

    /// <summary>
    /// Per column, the slot flagged to create items. GetBlockFillAmount measures falling items
    /// against it, and a null entry means the column has no generator.
    /// </summary>
    private PBlockSlot[] m_slotsCreate;

    private Transform m_tmSlotParent;
    private Transform m_tmTileParent;

    /// <summary>
    /// Every tile, wall and decoration object instantiated by LoadSlot and LoadTile, kept so
    /// Release can destroy them.
    /// </summary>
    private List<GameObject> m_listTile = new List<GameObject>();

    /// <summary>
    /// Normal items that are neither grilled nor on a board slot, collected by MakeRandomItem.
    /// GetRandomItemNormal removes entries by default so repeated draws do not repeat an item.
    /// </summary>
    private List<PBlockItem> m_listFindNormal = new List<PBlockItem>();
    /// <summary>
    /// All Normal items from the last MakeRandomItem, including grilled and board ones; used when
    /// GetSameNormalItem is asked to include specials.
    /// </summary>
    private List<PBlockItem> m_listFindNormalAll = new List<PBlockItem>();
    /// <summary>
    /// Special items whose value is above 0, from the last MakeRandomItem.
    /// </summary>
    private List<PBlockItem> m_listFindSpecial = new List<PBlockItem>();
    /// <summary>
    /// Monster items from the last MakeRandomItem.
    /// </summary>
    private List<PBlockItem> m_listFindMonster = new List<PBlockItem>();

    /// <summary>
    /// Slots of the run found by the last _GetSameItemCount call; SearchSameItem reads it right
    /// after the call.
    /// </summary>
    private List<PBlockSlot> m_listSearchTemp = new List<PBlockSlot>();
    /// <summary>
    /// Hint groups returned by SearchHint. The same list instance is cleared and refilled on each
    /// call.
    /// </summary>
    private List<List<PBlockSlot>> m_listHint = new List<List<PBlockSlot>>();
    /// <summary>
    /// Pool that ResetAllItem draws shuffled items from; it is emptied by the draws and cleared
    /// again in Reset.
    /// </summary>
    private List<PBlockItem> m_listResetAllItem = new List<PBlockItem>();

    /// <summary>
    /// Keyed by the int of a PMapData.E_TYPE; the value is how many of that type are counted on the
    /// board. Only keys registered in LoadBlock are counted, and unknown keys are ignored by the
    /// Add, Remove and Get methods.
    /// </summary>
    private Dictionary<int, int> m_hashSpecialPetCount = new Dictionary<int, int>();
    /// <summary>
    /// Scratch pool of candidate types for GetCreatePetType, rebuilt on each call.
    /// </summary>
    private List<PMapData.E_TYPE> m_listCreatePetType = new List<PMapData.E_TYPE>();

    /// <summary>
    /// Virus slots gathered by ProcessTurn; _CreateVirus removes entries as it tries them.
    /// </summary>
    private List<PBlockSlot> m_listSlotVirus = new List<PBlockSlot>();
    /// <summary>
    /// Shared scratch list. FindSeedEnableSlot returns it, and _FindDirSlot clears and refills it,
    /// so a returned list is overwritten by the next call to either method.
    /// </summary>
    private List<PBlockSlot> m_listSlotTemp = new List<PBlockSlot>();

    #endregion


    #region Property
    public PMapData map { get { return m_map; } }

    public PBlockSlot[] slots { get { return m_slots; } }

    /// <summary>
    /// Slot panel, found by scene path on first use and cached. GameObject.Find returns null when
    /// the path does not exist, so the scene must contain this object before Init runs.
    /// </summary>
    private Transform tmSlotParent
    {
        get
        {
            if (null == m_tmSlotParent)
            {
                m_tmSlotParent = GameObject.Find("UI Root (2D)/Panel (Slot)").transform;
            }

            return m_tmSlotParent;
        }
    }

    /// <summary>
    /// Tile panel, found by path and cached like tmSlotParent; walls, tiles and decorations are
    /// parented here.
    /// </summary>
    private Transform tmTileParent
    {
        get
        {
            if (null == m_tmTileParent)
            {
                m_tmTileParent = GameObject.Find("UI Root (2D)/Panel (Tile)").transform;
            }

            return m_tmTileParent;
        }
    }
    #endregion


    #region Public
    /// <summary>
    /// Loads "Map/&lt;id&gt;" and builds the whole board. A failed load returns before anything is
    /// created, so the previous board state is left untouched. The larger map side picks the panel
    /// position and scale for sizes 6 to 9; any other size leaves both at Vector3.zero.
    /// </summary>
    public void Init( int nStageID )
    {
        if (false == m_map.Load("Map/" + nStageID.ToString())) { return; }

        // For example, a 7 by 9 map gives 9 and uses the *_9 panel constants.
        int nMaxLevel = Mathf.Max(m_map.width, m_map.height);
        Vector3 posSlots = Vector3.zero;
        Vector3 posTails = Vector3.zero;
        Vector3 scale = Vector3.zero;
        switch (nMaxLevel)
        {
            case 6:
                {
                    posTails = PConfig.POS_TILE_PANEL_6;
                    posSlots = PConfig.POS_SLOT_PANEL_6;
                    scale = PConfig.SCALE_PANEL_6;
                }
                break;
            case 7:
                {
                    posTails = PConfig.POS_TILE_PANEL_7;
                    posSlots = PConfig.POS_SLOT_PANEL_7;
                    scale = PConfig.SCALE_PANEL_7;
                }
                break;
            case 8:
                {
                    posTails = PConfig.POS_TILE_PANEL_8;
                    posSlots = PConfig.POS_SLOT_PANEL_8;
                    scale = PConfig.SCALE_PANEL_8;
                }
                break;
            case 9:
                {
                    posTails = PConfig.POS_TILE_PANEL_9;
                    posSlots = PConfig.POS_SLOT_PANEL_9;
                    scale = PConfig.SCALE_PANEL_9;
                }
                break;
        }

        // The slot and tile panels share one scale so slots and tiles stay aligned; only their
        // positions differ.
        tmSlotParent.localPosition = posSlots;
        tmSlotParent.localScale = scale;

        tmTileParent.localPosition = posTails;
        tmTileParent.localScale = scale;

        // Load Slot
        LoadSlot();

        // Load Block
        LoadBlock();

        // Load Tile
        LoadTile();

        // Booster Item
        for (int i = 0; i < m_map.extSetting.booster.Length; ++i)
        {
            // Booster i goes into HUD slot i, so the HUD must have at least as many slots as the
            // map lists boosters.
            GSingletonMono<PUIManager>.Inst.hudItemSlots.uiItemSlot[i].type = m_map.extSetting.booster[i];
        }
    }

    /// <summary>
    /// Same steps as the int overload, except that the id is appended to the path as given.
    /// </summary>
    public void Init(string nStageID)
    {
        if (false == m_map.Load("Map/" + nStageID)) { return; }

        int nMaxLevel = Mathf.Max(m_map.width, m_map.height);
        Vector3 posSlots = Vector3.zero;
        Vector3 posTails = Vector3.zero;
        Vector3 scale = Vector3.zero;
        switch (nMaxLevel)
        {
            case 6:
                {
                    posTails = PConfig.POS_TILE_PANEL_6;
                    posSlots = PConfig.POS_SLOT_PANEL_6;
                    scale = PConfig.SCALE_PANEL_6;
                }
                break;
            case 7:
                {
                    posTails = PConfig.POS_TILE_PANEL_7;
                    posSlots = PConfig.POS_SLOT_PANEL_7;
                    scale = PConfig.SCALE_PANEL_7;
                }
                break;
            case 8:
                {
                    posTails = PConfig.POS_TILE_PANEL_8;
                    posSlots = PConfig.POS_SLOT_PANEL_8;
                    scale = PConfig.SCALE_PANEL_8;
                }
                break;
            case 9:
                {
                    posTails = PConfig.POS_TILE_PANEL_9;
                    posSlots = PConfig.POS_SLOT_PANEL_9;
                    scale = PConfig.SCALE_PANEL_9;
                }
                break;
        }

        tmSlotParent.localPosition = posSlots;
        tmSlotParent.localScale = scale;

        tmTileParent.localPosition = posTails;
        tmTileParent.localScale = scale;

        // Load Slot
        LoadSlot();

        // Load Block
        LoadBlock();

        // Load Tile
        LoadTile();

        // Booster Item
        for (int i = 0; i < m_map.extSetting.booster.Length; ++i)
        {
            GSingletonMono<PUIManager>.Inst.hudItemSlots.uiItemSlot[i].type = m_map.extSetting.booster[i];
        }
    }

    /// <summary>
    /// Creates a slot for every nonzero map cell and the generator object for each column that the
    /// map marks. It then applies walls, mission destinations and the warp and foot links, which
    /// need the slots to exist already.
    /// </summary>
    public void LoadSlot()
    {
        // Create Slots
        bool[] bCreateCheck = new bool[m_map.width];

        m_goCreateBG = new GameObject[m_map.width];
        m_slotsCreate = new PBlockSlot[m_map.width];
        // Sized for the full rectangle even when the map has holes, so the x + y * width index
        // works everywhere.
        m_slots = new PBlockSlot[m_map.width * m_map.height];

        for (int y = 0; y < m_map.height; ++y)
        {
            for (int x = 0; x < m_map.width; ++x)
            {
                // Row-major index. For example, with width 8, cell (3, 2) is 3 + 2 * 8 = 19.
                int n = x + y * m_map.width;

                if (0 != (int)m_map.data[n])
                {
                    bool isCreateItem = false;
                    // Rows are visited from y = 0 upward, so only the top-most existing slot of a
                    // column reads createItem[x]; lower slots in that column get false.
                    if (false == bCreateCheck[x])
                    {
                        isCreateItem = m_map.createItem[x];
                        bCreateCheck[x] = true;
                    }

                    // The last two arguments are the coordinates of the cell above this one (x, y
                    // - 1).
                    m_slots[n] = PBlockSlot.Create(true, tmSlotParent, x, y, isCreateItem, x, y - 1);

                    if (isCreateItem)
                    {
                        // The generator object is parented to the slot with an identity local
                        // transform, so it sits on the slot origin at the slot's scale.
                        GameObject goPiece = Instantiate(Resources.Load("Prefabs/Puzzle/Puzzle Object/P-Object (PetMaker)")) as GameObject;
                        Transform tm = goPiece.transform;
                        tm.parent = m_slots[n].tmCache;
                        tm.localPosition = Vector3.zero;
                        tm.localRotation = Quaternion.identity;
                        tm.localScale = Vector3.one;

                        m_goCreateBG[x] = goPiece;
                        m_slotsCreate[x] = m_slots[n];
                    }
                }
                else
                {
                    m_slots[n] = null;
                }
            }
        }

        // Set Wall Slot - Hori
        for (int i = 0, nMax = m_map.wallHori.Count; i < nMax; ++i)
        {
            // Inactive wall entries are skipped entirely and create neither an object nor a
            // blocked side.
            if (false == m_map.wallHori[i].active) { continue; }

            GameObject goPiece = Instantiate(Resources.Load("Prefabs/Puzzle/Tile/Tile_Wall_Horizon")) as GameObject;
            Transform tm = goPiece.transform;
            tm.parent = tmTileParent;
            // The y value is -(y + 1) * BLOCK_HEIGHT, the boundary between row y and row y + 1 in
            // the tile coordinates LoadTile uses.
            tm.localPosition = new Vector3(35.0f + m_map.wallHori[i].x * PConfig.BLOCK_WIDTH, -(PConfig.BLOCK_HEIGHT + m_map.wallHori[i].y * PConfig.BLOCK_HEIGHT));
            tm.localScale = Vector3.one;

            m_listTile.Add(goPiece);

            // A horizontal wall closes the bottom of (x, y) and the top of the slot below it.
            // _SetSlotWall ignores coordinates off the board, so a wall on the last row only
            // closes one side.
            _SetSlotWall(m_map.wallHori[i].x, m_map.wallHori[i].y, E_WALL.Bottom);
            _SetSlotWall(m_map.wallHori[i].x, m_map.wallHori[i].y + 1, E_WALL.Top);
        }

        // Set Wall Slot - Vert
        for (int i = 0, nMax = m_map.wallVert.Count; i < nMax; ++i)
        {
            if (false == m_map.wallVert[i].active) { continue; }

            GameObject goPiece = Instantiate(Resources.Load("Prefabs/Puzzle/Tile/Tile_Wall_Vertical")) as GameObject;
            Transform tm = goPiece.transform;
            tm.parent = tmTileParent;
            // The x value is (x + 1) * BLOCK_WIDTH, the boundary between column x and column x +
            // 1.
            tm.localPosition = new Vector3(PConfig.BLOCK_WIDTH + m_map.wallVert[i].x * PConfig.BLOCK_WIDTH, -(35.0f + m_map.wallVert[i].y * PConfig.BLOCK_HEIGHT));
            tm.localScale = Vector3.one;

            m_listTile.Add(goPiece);

            // A vertical wall closes the right of (x, y) and the left of (x + 1, y).
            _SetSlotWall(m_map.wallVert[i].x, m_map.wallVert[i].y, E_WALL.Right);
            _SetSlotWall(m_map.wallVert[i].x + 1, m_map.wallVert[i].y, E_WALL.Left);
        }

        // Mission Arrive PET
        for (int i = 0; i < map.tail.Count; ++i)
        {
            // The destination cell must hold a slot, because m_slots[n] is used directly.
            int n = map.tail[i].missionDstX + map.tail[i].missionDstY * m_map.width;
            m_slots[n].missionArrive = map.tail[i].isMissionDst;
        }

        // Warp
        for (int i = 0; i < m_map.tilesLink.Count; ++i)
        {
            // Only WARP and FOOT links are handled here; other link types are ignored.
            switch ((PMapData.E_TYPE)m_map.tilesLink[i].val)
            {
                case PMapData.E_TYPE.WARP:
                    {
                        PBlockSlot slotIn = FindSlot(m_map.tilesLink[i].x, m_map.tilesLink[i].y);
                        PBlockSlot slotOut = FindSlot(m_map.tilesLink[i].linkX, m_map.tilesLink[i].linkY);
                        // The exit slot records the entry's coordinates as its search position, so
                        // it looks at the entry slot rather than the cell above it.
                        slotOut.searchSlotX = m_map.tilesLink[i].x;
                        slotOut.searchSlotY = m_map.tilesLink[i].y;

                        slotIn.warpIn = true;
                        slotOut.warpOut = true;
                    }
                    break;
                case PMapData.E_TYPE.FOOT:
                    {
                        PBlockSlot slotFrom = FindSlot(m_map.tilesLink[i].x, m_map.tilesLink[i].y);
                        // A FOOT link points the source slot at its target slot and marks it for
                        // turn moving, which SetTurnMovingItem and UpdateTurnMovingItem later act
                        // on.
                        slotFrom.slotTurnMoving = FindSlot(m_map.tilesLink[i].linkX, m_map.tilesLink[i].linkY);
                        slotFrom.turnMoving = true;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Registers the counted types and then places an item on every slot from the map data. It runs
    /// during Init and again from Reset, which clears the counters first, so every registered count
    /// starts at 0.
    /// </summary>
    public void LoadBlock()
    {
        // Add to special pet count dictionary
        for (int i = 0; i < m_map.header.isSpecialPet.Length; ++i)
        {
            if (true == m_map.header.isSpecialPet[i])
            {
                // The special pet types are assumed to follow SPET1 in order, since index i maps
                // to SPET1 + i. Its counter target is copied from the header into the shared
                // counter array.
                m_hashSpecialPetCount[(int)PMapData.E_TYPE.SPET1 + i] = 0;
                m_map.extSetting.counter[(int)PMapData.E_TYPE.SPET1 + i] = m_map.header.specialPetCnt[i];
            }
        }

        // Set count data
        for (int i = 0; i < m_map.extSetting.counter.Length; ++i)
        {
            // Counter indexes are E_TYPE values, so any type with a positive target is registered.
            // A type already added above just gets its count reset to 0 again.
            if (0 < m_map.extSetting.counter[i])
            {
                m_hashSpecialPetCount[i] = 0;
            }
        }

        // Create Item
        for (int y = 0; y < m_map.height; ++y)
        {
            for (int x = 0; x < m_map.width; ++x)
            {
                int nIndex = x + y * m_map.width;
                if (null == m_slots[nIndex])
                {
                    continue;
                }

                // 아이템 생성
                m_slots[nIndex].item = PBlockItem.Create(m_slots[nIndex], m_map.data[nIndex], Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Places one corner tile at every grid corner, (width + 1) * (height + 1) of them, so a 6 by 6
    /// board gets 49 tiles. Each tile's prefab is chosen from which of the four surrounding cells
    /// exist.
    /// </summary>
    public void LoadTile()
    {
        for (int y = 0; y <= m_map.height; ++y)
        {
            for (int x = 0; x <= m_map.width; ++x)
            {
                // For example, corner (0, 0) with only cell (0, 0) filled gives "0001", so the
                // prefab "Prefabs/Puzzle/Tile/Tile_0001" must exist.
                string strTile = _GetTileName(x, y);

                GameObject goPiece = Instantiate(Resources.Load("Prefabs/Puzzle/Tile/Tile_" + strTile)) as GameObject;
                Transform tm = goPiece.transform;
                tm.parent = tmTileParent;
                tm.localPosition = new Vector3(x * PConfig.BLOCK_WIDTH, -y * PConfig.BLOCK_HEIGHT);
                tm.localScale = Vector3.one;

                m_listTile.Add(goPiece);
            }
        }

        // Deco
        for (int y = 0; y < m_map.height; ++y)
        {
            for (int x = 0; x < m_map.width; ++x)
            {
                // Decorations form a checkerboard: a cell qualifies when x and y have the same
                // parity. For example, (3, 1) gets one and (3, 2) does not.
                int nMod = x % 2;

                if (y % 2 != nMod)
                {
                    continue;
                }

                int n = x + y * m_map.width;
                // Holes get no decoration even when the parity matches.
                if (null == m_slots[n])
                {
                    continue;
                }

                GameObject goPiece = Instantiate(Resources.Load("Prefabs/Puzzle/Tile/Tile_Deco")) as GameObject;
                Transform tm = goPiece.transform;
                tm.parent = tmTileParent;
                tm.localPosition = new Vector3(35.0f + x * PConfig.BLOCK_WIDTH, -(35.0f + y * PConfig.BLOCK_HEIGHT));
                tm.localScale = Vector3.one;

                m_listTile.Add(goPiece);
            }
        }
    }

    /// <summary>
    /// Returns the board to the loaded stage's starting items without recreating slots, walls or
    /// tiles. Each slot and item is reset, the item object goes back to GPoolManager, the wait
    /// counts are cleared, and then LoadBlock rebuilds items and counters from the map.
    /// </summary>
    public void Reset()
    {
        // Block
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            m_slots[i].Reset();

            if (null != m_slots[i].item)
            {
                m_slots[i].item.Reset();
                GSingletonMono<GPoolManager>.Inst.Delete(m_slots[i].item.gameObject);
            }

            // Clearing the wait lets IsSlotWait report false for the fresh board.
            m_slots[i].wait = 0;
        }

        // Clears the shuffle pool and the counters before LoadBlock registers the counted types
        // again.
        m_listResetAllItem.Clear();
        m_hashSpecialPetCount.Clear();

        // Load Block
        LoadBlock();
    }

    /// <summary>
    /// Tears down the board in order: items through Reset, generator objects, slots, then tiles.
    /// Each step checks for null or for an empty list, so calling it again or before Init does
    /// nothing; after the first call m_slots is null and Reset is skipped.
    /// </summary>
    public void Release()
    {
        // Block 초기화
        if (null != m_slots)
        {
            Reset();
        }

        // Create
        if (null != m_goCreateBG)
        {
            for (int i = 0; i < m_goCreateBG.Length; ++i)
            {
                if (null != m_goCreateBG[i])
                {
                    Destroy(m_goCreateBG[i]);
                }
            }

            m_goCreateBG = null;
        }

        // Slot
        if (null != m_slots)
        {
            for (int i = 0; i < m_slots.Length; ++i)
            {
                if (null != m_slots[i])
                {
                    Destroy(m_slots[i].gameObject);
                    m_slots[i] = null;
                }
            }

            m_slots = null;
        }

        // Tail
        if (0 < m_listTile.Count)
        {
            for (int i = 0, nMax = m_listTile.Count; i < nMax; ++i)
            {
                if (null != m_listTile[i])
                {
                    Destroy(m_listTile[i]);
                    m_listTile[i] = null;
                }
            }

            m_listTile.Clear();
        }
    }

    public PBlockSlot FindSlot(int x, int y)
    {
        // Returns null both for coordinates off the board and for holes, so callers need only one
        // null check.
        return (0 > x || m_map.width <= x || 0 > y || m_map.height <= y) ? null : m_slots[x + y * m_map.width];
    }

    /// <summary>
    /// Returns the destination slot when an item at (sx, sy) may be swapped with the one at (dx,
    /// dy), otherwise null. Both cells must pass the moving check in _IsEnableItem, and the wall
    /// flags on the facing sides of both slots must be open.
    /// </summary>
    public PBlockSlot GetEnableSwapItem(int sx, int sy, int dx, int dy)
    {
        if (false == _IsEnableItem(sx, sy))
        {
            return null;
        }

        if (false == _IsEnableItem(dx, dy))
        {
            return null;
        }

        // Enable Check
        if (sx < dx)
        {
            if (false == m_slots[sx + sy * m_map.width].enableRight || false == m_slots[dx + dy * m_map.width].enableLeft)
            {
                return null;
            }
        }
        else if (sx > dx)
        {
            if (false == m_slots[sx + sy * m_map.width].enableLeft || false == m_slots[dx + dy * m_map.width].enableRight)
            {
                return null;
            }
        }
        else if (sy < dy)
        {
            if (false == m_slots[sx + sy * m_map.width].enableBottom || false == m_slots[dx + dy * m_map.width].enableTop)
            {
                return null;
            }
        }
        else if (sy > dy)
        {
            if (false == m_slots[sx + sy * m_map.width].enableTop || false == m_slots[dx + dy * m_map.width].enableBottom)
            {
                return null;
            }
        }

        return m_slots[dx + dy * m_map.width];
    }

    /// <summary>
    /// Finds the match through (nX, nY), adds its slots to listItem, and returns which special the
    /// match earns. nMathcingCount receives the horizontal plus vertical total from the first,
    /// non-strict count.
    /// </summary>
    public PBlockItem.E_SPECIAL SearchSameItem(int nX, int nY, List<PBlockSlot> listItem, out int nMathcingCount)
    {
        // 매칭되는 아이템 검색
        int nTotalHorz = 0;
        int nTotalVert = 0;

        // This fills m_listSearchTemp with the run slots that the loop below copies.
        nMathcingCount = _GetSameItemCount(nX, nY, out nTotalHorz, out nTotalVert, false);
        if (3 <= nTotalHorz || 3 <= nTotalVert)
        {
            int nResultCount = 0;

            for (int i = 0, nMax = m_listSearchTemp.Count; i < nMax; ++i)
            {
                if (false == listItem.Contains(m_listSearchTemp[i]))
                {
                    listItem.Add(m_listSearchTemp[i]);
                    ++nResultCount;
                }
            }

            // When any slot of this match was already in listItem, the new ones are still added,
            // but Total is returned so no special is reported for this match.
            if (m_listSearchTemp.Count != nResultCount)
            {
                return PBlockItem.E_SPECIAL.Total;
            }

            // Spriter Count Check
            _GetSameItemCount(nX, nY, out nTotalHorz, out nTotalVert, true);
        }

        // The checks run in priority order. A run of 5 gives Unicorn; two crossing runs of 3 or
        // more give Bomb before any 4-run is tested. For example, horizontal 4 and vertical 3 give
        // Bomb.
        if (5 <= nTotalHorz || 5 <= nTotalVert)
        {
            return PBlockItem.E_SPECIAL.Unicorn;
        }

        if (3 <= nTotalHorz && 3 <= nTotalVert)
        {
            return PBlockItem.E_SPECIAL.Bomb;
        }

        // A horizontal run of 4 yields the Vert special, and a vertical run of 4 yields Horz.
        if (4 <= nTotalHorz)
        {
            return PBlockItem.E_SPECIAL.Vert;
        }

        if (4 <= nTotalVert)
        {
            return PBlockItem.E_SPECIAL.Horz;
        }

        if (3 <= nTotalHorz || 3 <= nTotalVert)
        {
            return PBlockItem.E_SPECIAL.Normal;
        }

        return PBlockItem.E_SPECIAL.Total;
    }

    /// <summary>
    /// Collects move hints. Every three-cell window to the right and downward from each cell is
    /// tested; when two of the three values match, a neighbour of the odd cell with that value is
    /// looked for. Special pairs are only searched when no normal hint exists.
    /// </summary>
    public List<List<PBlockSlot>> SearchHint()
    {
        // Holds the three window values; _IsEnabledHint refills it for every window.
        int[] nValue = new int[3];

        m_listHint.Clear();

        // Normal 매칭 힌트 찾기 
        for (int y = 0; y < m_map.height; ++y)
        {
            for (int x = 0; x < m_map.width; ++x)
            {
                if (false == _IsEnableItem(x, y))
                {
                    continue;
                }

                // Horz 찾기
                if (true == _IsEnabledHint(x, y, E_SERACH_DIR.Horz, ref nValue))
                {
                    // For example, values {2, 5, 2} give index 1. The slots at x and x + 2 go into
                    // the hint, and the neighbours of (x + 1, y) are searched for another 2. All
                    // three equal gives index 2, and all different gives -1.
                    int selValue = _FindSelHintOtherValue(nValue);
                    if (-1 != selValue)
                    {
                        List<PBlockSlot> listHint = new List<PBlockSlot>();
                        for (int i = 0; i < 3; ++i)
                        {
                            if (selValue != i)
                            {
                                listHint.Add(FindSlot(x + i, y));
                            }
                        }

                        // listHint[0] holds one of the two matching cells, so its value is the one
                        // to look for.
                        if (true == _FindHintNearSlot(x + selValue, y, listHint[0].item.value, listHint))
                        {
                            m_listHint.Add(listHint);
                        }
                    }
                }

                // Vert 찾기
                if (true == _IsEnabledHint(x, y, E_SERACH_DIR.Vert, ref nValue))
                {
                    int selValue = _FindSelHintOtherValue(nValue);
                    if (-1 != selValue)
                    {
                        List<PBlockSlot> listHint = new List<PBlockSlot>();
                        for (int i = 0; i < 3; ++i)
                        {
                            if (selValue != i)
                            {
                                listHint.Add(FindSlot(x, y + i));
                            }
                        }

                        if (true == _FindHintNearSlot(x, y + selValue, listHint[0].item.value, listHint))
                        {
                            m_listHint.Add(listHint);
                        }
                    }
                }
            }
        }

        // 스페셜 매칭 찾기
        if (0 == m_listHint.Count)
        {
            // Runs only when no normal hint was found. Each special item is paired with its first
            // open neighbour that qualifies, and only two-slot results are kept.
            for (int y = 0; y < m_map.height; ++y)
            {
                for (int x = 0; x < m_map.width; ++x)
                {
                    if (false == _IsEnableItem(x, y))
                    {
                        continue;
                    }

                    List<PBlockSlot> listHint = _FindHintSpcial(x, y);

                    if ((null != listHint) && (2 == listHint.Count))
                    {
                        m_listHint.Add(listHint);
                    }
                }
            }
        }

        return m_listHint;
    }

    /// <summary>
    /// Returns 0 for any cell that fails the moving check in _IsEnableItem, so 0 means "no usable
    /// item" for the hint search.
    /// </summary>
    private int GetItemValue(int x, int y)
    {
        if (false == _IsEnableItem(x, y))
        {
            return 0;
        }

        return slots[x + y * m_map.width].item.value;
    }
    #endregion

    #region Shuffle
    /// <summary>
    /// Shuffles the movable items between their slots. The first pass collects the eligible items
    /// into m_listResetAllItem and pauses their animators. The second pass walks the same slots
    /// with the same filter and gives each one a random item from the pool, so the number of draws
    /// equals the pool size and the pool ends empty. Monsters, rocks, ice, boxes, vaccines, seeds,
    /// viruses, their bottles and carrots stay in place.
    /// </summary>
    public void ResetAllItem()
    {
        // Item 담기 
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            // Monster, rock
            if (PBlockItem.E_TYPE.Monser == m_slots[i].item.type || PMapData.E_TYPE.ROCK == m_slots[i].item.mapType || m_slots[i].item.isIce || m_slots[i].item.isBox ||
                PMapData.E_TYPE.VACCINE == m_slots[i].item.mapType || PMapData.E_TYPE.SEED == m_slots[i].item.mapType || PMapData.E_TYPE.SEED_BOTTLE == m_slots[i].item.mapType ||
               PMapData.E_TYPE.VIRUS == m_slots[i].item.mapType || PMapData.E_TYPE.VIRUS_BOTTLE == m_slots[i].item.mapType || PMapData.E_TYPE.CARROT == m_slots[i].item.mapType)
            {
                continue;
            }

            m_listResetAllItem.Add(m_slots[i].item);

            // Stop Animation
            if (null != m_slots[i].item.animator)
            {
                m_slots[i].item.animator.enabled = false;
            }
        }

        // Grills belong to slots, not items: a drawn grilled item loses its grill, and its old
        // slot is recorded so whichever item lands there gets the grill back.
        List<PBlockSlot> listGrill = new List<PBlockSlot>();

        // 위치 변경
        for (int i = 0; i < m_slots.Length; ++i)
        { 
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            // Monster, rock
            if (PBlockItem.E_TYPE.Monser == m_slots[i].item.type || PMapData.E_TYPE.ROCK == m_slots[i].item.mapType || m_slots[i].item.isIce || m_slots[i].item.isBox ||
                PMapData.E_TYPE.VACCINE == m_slots[i].item.mapType || PMapData.E_TYPE.SEED == m_slots[i].item.mapType || PMapData.E_TYPE.SEED_BOTTLE == m_slots[i].item.mapType ||
               PMapData.E_TYPE.VIRUS == m_slots[i].item.mapType || PMapData.E_TYPE.VIRUS_BOTTLE == m_slots[i].item.mapType || PMapData.E_TYPE.CARROT == m_slots[i].item.mapType)
            {
                continue;
            }

            // Random 값 얻기
            int nRand = Random.Range(0, m_listResetAllItem.Count);

            // 철창 넘겨주기
            if (m_listResetAllItem[nRand].grill)
            {
                m_listResetAllItem[nRand].grill = false;
                // .slot still points at the item's previous slot here, because it is reassigned
                // only a few lines below.
                listGrill.Add(m_listResetAllItem[nRand].slot);
            }

            // Replace
            m_slots[i].item = m_listResetAllItem[nRand];
            m_slots[i].item.slot = m_slots[i];
            // ChangeParent moves the item under the new slot's transform so it renders there.
            m_slots[i].item.ChangeParent(m_slots[i].tmCache);

            // Restart Animation
            if (null != m_slots[i].item.animator)
            {
                m_slots[i].item.animator.enabled = true;
            }

            // Removing the drawn item means no item is placed twice.
            m_listResetAllItem.RemoveAt(nRand);
        }

        // 철창 설정
        for (int i = 0, nMax = listGrill.Count; i < nMax; ++i)
        {
            // Runs after every item has moved, so the grill lands on the final occupant of each
            // recorded slot.
            listGrill[i].item.grill = true;
        }

        listGrill.Clear();
    }

    /// <summary>
    /// Returns true when enough of the board holds Normal items to shuffle: the Normal count must
    /// be at least ceil(slot count * RESET_ALL_BLOCK_RATE). For example, 45 slots and a rate of 0.5
    /// need at least ceil(22.5) = 23 Normal items. Holes are not counted as slots.
    /// </summary>
    public bool IsEnableResetAllItem()
    {
        int nTotal = 0;
        int nNormalAll = 0; 

        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            ++nTotal;

            if (null != m_slots[i].item && PBlockItem.E_TYPE.Normal == m_slots[i].item.type)
            {
                ++nNormalAll;
            }
        }

        if (Mathf.CeilToInt(nTotal * PConfig.RESET_ALL_BLOCK_RATE) > nNormalAll)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Change
    /// <summary>
    /// Replaces an item with a newly created one of the given map type and value in the same slot,
    /// copying its turn, attack, moving, hp and grill values. Overlap and random counts start at 0.
    /// If the type and value already match, the same item is returned unchanged and nothing is
    /// recreated.
    /// </summary>
    public PBlockItem ChangeItem(PBlockItem item, PMapData.E_TYPE eMapType, int nValue)
    {
        if (null == item)
        {
            return null;
        }

        if (item.mapType == eMapType && item.value == nValue)
        {
            return item;
        }

        // 수치 백업
        int nBackupPos = item.slot.x + item.slot.y * m_map.width;
        int nBackupAttackRate = item.attackRate;
        int nBackupMovingRate = item.movingRate;
        int nBackupTurnTotal = item.turnTotal;
        int nBackupTurnCount = item.turnCount;
        int nBackupHp = item.hp;
        bool bBackupGrill = item.grill;

        // The old item's type decides this, not the requested one. For example, changing a VIRUS
        // item into BLOCK with value 3 creates it with value 0.
        if (item.mapType != PMapData.E_TYPE.BLOCK && item.mapType != PMapData.E_TYPE.SPET4)
        {
            nValue = 0;
        }

        item.Reset();
        GSingletonMono<GPoolManager>.Inst.Delete(item.gameObject);

        // m_slots[nBackupPos] must be a real slot, which holds because the old item sat there.
        PBlockItem CreateItem = PBlockItem.Create(m_slots[nBackupPos], eMapType, Vector3.zero, nValue);
        CreateItem.overlapCount = 0;
        CreateItem.randomCount = 0;
        CreateItem.grill = bBackupGrill;
        CreateItem.attackRate = nBackupAttackRate;
        CreateItem.movingRate = nBackupMovingRate;
        CreateItem.turnTotal = nBackupTurnTotal;
        CreateItem.turnCount = nBackupTurnCount;
        CreateItem.hp = nBackupHp;

        return CreateItem;
    }
    #endregion

    #region Random Item
    /// <summary>
    /// Swaps the item in slotSrc with a random four-way neighbour whose item passes the moving
    /// check, and adds both slots to listCheck once each. Each item's targetPos is set to the other
    /// slot's position before the swap. When no neighbour qualifies, nothing happens.
    /// </summary>
    public void MovingRandomItem(PBlockSlot slotSrc, List<PBlockSlot> listCheck)
    {
        PBlockSlot slotDirItem = _FindDirSlot(slotSrc.x, slotSrc.y, false);
        if (null != slotDirItem)
        {
            slotSrc.item.targetPos = slotDirItem.tmCache.localPosition;
            slotDirItem.item.targetPos = slotSrc.tmCache.localPosition;

            PBlockSlot.Swap(slotSrc, slotDirItem);

            // check
            if (false == listCheck.Contains(slotSrc))
            {
                listCheck.Add(slotSrc);
            }

            if (false == listCheck.Contains(slotDirItem))
            {
                listCheck.Add(slotDirItem);
            }
        }
    }

    /// <summary>
    /// Takes a snapshot of the board's items by kind for the random and same-value queries below.
    /// It must be called before GetRandomItemNormal, GetRandomItemMonster and GetSameNormalItem,
    /// and the lists hold items, so they go stale when the board changes.
    /// </summary>
    public void MakeRandomItem()
    {
        m_listFindNormal.Clear();
        m_listFindNormalAll.Clear();
        m_listFindSpecial.Clear();
        m_listFindMonster.Clear();

        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            switch (m_slots[i].item.type)
            {
                case PBlockItem.E_TYPE.Normal:
                    {
                        m_listFindNormalAll.Add(m_slots[i].item);

                        // Grilled items and items on board slots are left out of the draw list but
                        // still appear in the All list.
                        if (false == m_slots[i].item.grill && false == m_slots[i].board)
                        {
                            m_listFindNormal.Add(m_slots[i].item);
                        }
                    }
                    break;
                case PBlockItem.E_TYPE.Special:
                    {
                        if (0 < m_slots[i].item.value)
                        {
                            m_listFindSpecial.Add(m_slots[i].item);
                        }
                    }
                    break;
                case PBlockItem.E_TYPE.Monser:
                    {
                        m_listFindMonster.Add(m_slots[i].item);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a random unlocked Normal item from the snapshot, or null when none remain. With
    /// IsRemove, the item is taken out so later calls cannot return it again.
    /// </summary>
    public PBlockItem GetRandomItemNormal( bool IsRemove = true )
    {
        if (0 == m_listFindNormal.Count)
        {
            return null;
        }

        int nRand = Random.Range(0, m_listFindNormal.Count);

        PBlockItem blockItem = m_listFindNormal[nRand];

        if ( true == IsRemove )
        {
            m_listFindNormal.RemoveAt(nRand);
        }

        return blockItem;
    }

    /// <summary>
    /// Draws a random monster from the snapshot. Nothing is removed, so repeated calls may return
    /// the same monster.
    /// </summary>
    public PBlockItem GetRandomItemMonster()
    {
        if (0 == m_listFindMonster.Count)
        {
            return null;
        }

        int nRand = Random.Range(0, m_listFindMonster.Count);

        return m_listFindMonster[nRand];
    }

    /// <summary>
    /// Scans the live board rather than the snapshot, so it is correct even without MakeRandomItem.
    /// </summary>
    public bool IsInMonsterBlock()
    {
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            if (PBlockItem.E_TYPE.Monser == m_slots[i].item.type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a new list of the slots whose snapshot item has nValue. With IsCheckSpecial, it
    /// searches all Normal items, including grilled and board ones, and also adds specials with
    /// that value; otherwise only the unlocked Normal items are searched.
    /// </summary>
    public List<PBlockSlot> GetSameNormalItem(int nValue, bool IsCheckSpecial)
    {
        List<PBlockSlot> listItem = new List<PBlockSlot>();
        List<PBlockItem> listFindItem = (true == IsCheckSpecial) ? m_listFindNormalAll : m_listFindNormal;

        for (int i = 0, nMax = listFindItem.Count; i < nMax; ++i)
        {
            if (nValue == listFindItem[i].value)
            {
                listItem.Add(listFindItem[i].slot);
            }
        }

        if (true == IsCheckSpecial)
        {
            for (int i = 0, nMax = m_listFindSpecial.Count; i < nMax; ++i)
            {
                if (nValue == m_listFindSpecial[i].value)
                {
                    listItem.Add(m_listFindSpecial[i].slot);
                }
            }
        }

        return listItem;
    }

    /// <summary>
    /// Clears listSlot and refills it with every slot holding a Horz, Vert, Bomb or Unicorn item;
    /// Normal and Total specials are left out.
    /// </summary>
    public void GetSpecialAllItem(List<PBlockSlot> listSlot)
    {
        listSlot.Clear();
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            if (PBlockItem.E_SPECIAL.Horz == m_slots[i].item.special || PBlockItem.E_SPECIAL.Vert == m_slots[i].item.special ||
                PBlockItem.E_SPECIAL.Bomb == m_slots[i].item.special || PBlockItem.E_SPECIAL.Unicorn == m_slots[i].item.special)
            {
                listSlot.Add(m_slots[i]);
            }
        }
    }
    #endregion

    #region Normal
    /// <summary>
    /// Returns false as soon as any item reports isEnabled. A board with no items returns true.
    /// </summary>
    public bool IsEndMovingItem()
    {
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            if (m_slots[i].item.isEnabled)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// One step of the fall and settle loop; it returns true while anything changed, so the caller
    /// repeats it until false. Both move passes run from the last index to the first, so lower rows
    /// are handled before the rows above them. The arrival check runs only in a step where neither
    /// pass changed anything, and each affected slot is added to listCheck once.
    /// </summary>
    public bool UpdateSlotMovingItem(List<PBlockSlot> listCheck)
    {
        bool bMovingSet = false;

        // 아이템 이동이 끝난 아이템 삭제
        for (int i = m_slots.Length - 1; i >= 0; --i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            // The two passes call the slot's own update with false and then with true; any state
            // other than None counts as a change.
            if (PBlockSlot.E_STATE.None != m_slots[i].UpdateSlotMovingItem(false))
            {
                if (false == listCheck.Contains(m_slots[i]))
                {
                    listCheck.Add(m_slots[i]);
                }

                bMovingSet = true;
            }
        }

        // 이동 아이템 아래로 내리기
        for (int i = m_slots.Length - 1; i >= 0; --i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            if (PBlockSlot.E_STATE.None != m_slots[i].UpdateSlotMovingItem(true))
            {
                if (false == listCheck.Contains(m_slots[i]))
                {
                    listCheck.Add(m_slots[i]);
                }

                bMovingSet = true;
            }
        }

        // 아이템 도착 체크
        if (false == bMovingSet)
        {
            for (int i = m_slots.Length - 1; i >= 0; --i)
            {
                if (null == m_slots[i])
                {
                    continue;
                }

                // A slot counts only when its item has finished moving and DeleteArrive then
                // reports a deletion.
                if (m_slots[i].EndMovingItem())
                {
                    if (m_slots[i].DeleteArrive())
                    {
                        if (false == listCheck.Contains(m_slots[i]))
                        {
                            listCheck.Add(m_slots[i]);
                        }

                        bMovingSet = true;
                    }
                }
            }
        }

        return bMovingSet;
    }

    /// <summary>
    /// Runs one turn for all items, then tries to spread one virus. Virus items skip their own
    /// ProcessTurn, and the return value reflects only the other items.
    /// </summary>
    public bool ProcessTurn(List<PBlockSlot> listCheck)
    {
        bool bMovingSet = false;

        // 몬스터 이동
        m_listSlotVirus.Clear();
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            if (m_slots[i].item.mapType == PMapData.E_TYPE.VIRUS)
            {
                m_listSlotVirus.Add(m_slots[i]);
            }
            else if (m_slots[i].item.ProcessTurn(listCheck))
            {
                bMovingSet = true;
            }
        }

        // 바이러스 생성
        int nRandForAni = UnityEngine.Random.Range(0, 5);
        // Each try removes a virus from the list, so the loop ends. It stops at the first virus
        // that has a movable neighbour, so at most one cell changes per turn, and only when the
        // roll was 1.
        while (0 < m_listSlotVirus.Count)
        {
            PBlockSlot createSlot = _CreateVirus(m_listSlotVirus);

            if (null != createSlot)
            {
                if (1 == nRandForAni)
                {
                    GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Virus Show)", false);
                    ChangeItem(createSlot.item, PMapData.E_TYPE.VIRUS, 0);
                }
                break;
            }
        }
        return bMovingSet;
    }

   
    /// <summary>
    /// Asks every slot to start turn movement and returns true if any slot did.
    /// </summary>
    public bool SetTurnMovingItem()
    {
        bool bMovingSet = false;

        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            if (m_slots[i].SetTurnMovingItem())
            {
                bMovingSet = true;
            }
        }

        return bMovingSet;
    }

    /// <summary>
    /// Advances turn movement on every slot, letting each add to listSlot, and returns true while
    /// any slot is still moving.
    /// </summary>
    public bool UpdateTurnMovingItem(List<PBlockSlot> listSlot)
    {
        bool bTurnMovingSet = false;

        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            if (m_slots[i].UpdateTurnMovingItem(listSlot))
            {
                bTurnMovingSet = true;
            }
        }

        return bTurnMovingSet;
    }

    /// <summary>
    /// Counts down every time bomb on the board by one. Bombs at 0 or below are clamped to 0, and
    /// the fxAnimation of the last such bomb in index order is returned, or null if none expired. A
    /// bomb already at 0 is decremented and clamped again on every call. For example, a count of 1
    /// becomes 0 and its animation is returned.
    /// </summary>
    public PFXAnimation UpdateBombCount()
    {
        PFXAnimation ret = null;

        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item)
            {
                continue;
            }

            if (null != m_slots[i].item.timeBomb)
            {
                m_slots[i].item.timeBomb.count--;

                if (0 >= m_slots[i].item.timeBomb.count)
                {
                    m_slots[i].item.timeBomb.count = 0;
                    ret = m_slots[i].item.timeBomb.fxAnimation;
                }
            }
        }

        return ret;
    }
    #endregion

    #region Special Item
    /// <summary>
    /// Schedules the cells that a special item clears into waves: listDelete[step] holds the slots
    /// removed at that step. listCheck prevents a slot from being scheduled twice across waves, and
    /// the step advances only when a slot was actually added. It returns false for a null source or
    /// item and for any special other than Unicorn, Horz, Vert or Bomb.
    /// </summary>
    public bool UpdateSpecialItemDelete(List<PBlockSlot> listCheck, List<List<PBlockSlot>> listDelete, PBlockSlot srcSlot, PBlockItem.E_SPECIAL eSpecial, int nValue, int nBeginStep)
    {
        if (null == srcSlot || null == srcSlot.item)
        {
            return false;
        }

        int nStep = 0;

        switch (eSpecial)
        {
            case PBlockItem.E_SPECIAL.Unicorn:
                {
                    // Unicorn clears the whole board in row-major order, one newly added slot per
                    // step.
                    nStep = nBeginStep;

                    for (int y = 0; y < m_map.height; ++y)
                    {
                        for (int x = 0; x < m_map.width; ++x)
                        {
                            if (true == _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep))
                            {
                                ++nStep;
                            }
                        }
                    }

                    // Check Check
                    listCheck.Remove(srcSlot);

                    _AddSpecialItemDelete(listCheck, listDelete, srcSlot.x, srcSlot.y, nStep);
                }
                break;

            case PBlockItem.E_SPECIAL.Horz:
                {
                    // Clears rows srcY - nValue to srcY + nValue. For example, nValue 1 clears
                    // three rows.
                    for (int y = srcSlot.y - nValue; y <= srcSlot.y + nValue; ++y)
                    {
                        // Each row restarts the steps so all rows spread in parallel. Going right
                        // starts at the source with nBeginStep, going left starts one cell left
                        // with nBeginStep + 1. With nValue 0, source x = 3, width 8 and every cell
                        // filled, cells 3 to 7 get steps 0 to 4 and cells 2 to 0 get steps 1 to 3.
                        nStep = nBeginStep;

                        for (int x = srcSlot.x; x < m_map.width; ++x)
                        {
                            if (true == _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep))
                            {
                                ++nStep;
                            }
                        }

                        nStep = nBeginStep + 1;
                        for (int x = srcSlot.x - 1; x >= 0; --x)
                        {
                            if (true == _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep))
                            {
                                ++nStep;
                            }
                        }
                    }
                }
                break;

            case PBlockItem.E_SPECIAL.Vert:
                {
                    // Mirrors the Horz case on columns: columns srcX - nValue to srcX + nValue,
                    // downward from the source and upward from the cell above it.
                    for (int x = srcSlot.x - nValue; x <= srcSlot.x + nValue; ++x)
                    {
                        nStep = nBeginStep;
                        for (int y = srcSlot.y; y < m_map.height; ++y)
                        {
                            if (true == _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep))
                            {
                                ++nStep;
                            }
                        }

                        nStep = nBeginStep + 1;
                        for (int y = srcSlot.y - 1; y >= 0; --y)
                        {
                            if (true == _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep))
                            {
                                ++nStep;
                            }
                        }
                    }
                }
                break;

            case PBlockItem.E_SPECIAL.Bomb:
                {
                    nStep = nBeginStep;

                    // Bomb clears growing squares around the source, with radius i + 1 at step
                    // nBeginStep + i. Inner cells are already in listCheck, so each step only
                    // holds the new ring. For example, nValue 1 gives the 3 by 3 square at step 0
                    // and the rest of the 5 by 5 square at step 1.
                    for (int i = 0; i <= nValue; ++i)
                    {
                        for (int y = srcSlot.y - (i + 1); y <= srcSlot.y + (i + 1); ++y)
                        {
                            for (int x = srcSlot.x - (i + 1); x <= srcSlot.x + (i + 1); ++x)
                            {
                                _AddSpecialItemDelete(listCheck, listDelete, x, y, nStep);
                            }
                        }

                        ++nStep;
                    }
                }
                break;
            default:
                return false;
        }

        return true;
    }
    #endregion

    #region Idle
    /// <summary>
    /// Starts the twinkle motion on Normal items with a chance of nRate percent. Range(0, 100)
    /// gives 0 to 99, so nRate 10 matches values 0 to 9, which is 10 percent, and nRate 100 or more
    /// matches every item.
    /// </summary>
    public void IdleBlockTwinkle(int nRate)
    {
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i] || null == m_slots[i].item || PBlockItem.E_TYPE.Normal != m_slots[i].item.type)
            {
                continue;
            }

            int nValue = Random.Range(0, 100);

            if (nRate > nValue)
            {
                m_slots[i].item.motion = PBlockItem.E_MOTION.Twinkle;
            }
        }
    }
    #endregion

    #region Wait
    /// <summary>
    /// Returns true while any slot's wait is above 0.
    /// </summary>
    public bool IsSlotWait()
    {
        for (int i = 0; i < m_slots.Length; ++i)
        {
            if (null == m_slots[i])
            {
                continue;
            }

            if (0 < m_slots[i].wait)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Item
    /// <summary>
    /// Looks up column nX from the row above nY. It returns true if an item that is still enabled
    /// is found before any item that cannot drop; the first item with enableDropMoving false ends
    /// the scan with false. Holes and empty slots are skipped.
    /// </summary>
    public bool IsLineMovingBlock(int nX, int nY)
    {
        for (int y = nY - 1; y >= 0; --y)
        {
            int n = nX + y * m_map.width;

            PBlockSlot slot = m_slots[n];
            if (null != slot && null != slot.item)
            {
                // 움직일 수 없는 아이템
                if (false == slot.item.enableDropMoving)
                {
                    break;
                }

                // 움직임 중
                if (true == slot.item.enabled)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion

    #region
    /// <summary>
    /// Returns how far a falling item has come out of its column's generator, as 1 - (item y -
    /// generator y) / BLOCK_HEIGHT. An item level with the generator slot gives 1, and one block
    /// height above it gives 0. The result is not clamped. A null item or a column without a
    /// generator returns 1.
    /// </summary>
    public float GetBlockFillAmount(PBlockItem item)
    {
        if (null == item || null == m_slotsCreate[item.slot.x])
        {
            return 1.0f;
        }

        // The item's local position is added to its slot's, so both points are in the slot panel's
        // space.
        Vector3 pt1 = item.tmCache.localPosition + item.slot.tmCache.localPosition;
        Vector3 pt2 = m_slotsCreate[item.slot.x].tmCache.localPosition;

        return 1.0f - (((pt1.y - pt2.y) / PConfig.BLOCK_HEIGHT));
    }

    /// <summary>
    /// Counts one more item of a registered type; types not registered in LoadBlock are ignored.
    /// </summary>
    public void AddSpecialPetCount(PMapData.E_TYPE eType)
    {
        int nIndex = (int)eType;

        if( false == m_hashSpecialPetCount.ContainsKey(nIndex) )
        {
            return;
        }

        ++m_hashSpecialPetCount[nIndex];
    }

    /// <summary>
    /// Decrements a registered type's count but never below 0.
    /// </summary>
    public void RemoveSpecialPetCount(PMapData.E_TYPE eType)
    {
        int nIndex = (int)eType;

        if (false == m_hashSpecialPetCount.ContainsKey(nIndex))
        {
            return;
        }

        if (0 < m_hashSpecialPetCount[nIndex])
        {
            --m_hashSpecialPetCount[nIndex];
        }
    }

    /// <summary>
    /// Returns the type's target minus the current count, clamped at 0, or 0 for an unregistered
    /// type. For example, a target of 5 with 2 counted gives 3.
    /// </summary>
    public int GetSpecialPetCout(PMapData.E_TYPE eType)
    {
        int nIndex = (int)eType;

        if (false == m_hashSpecialPetCount.ContainsKey(nIndex))
        {
            return 0;
        }

        int nResult = m_map.extSetting.counter[nIndex] - m_hashSpecialPetCount[nIndex];

        return (0 > nResult) ? 0 : nResult;
    }

    /// <summary>
    /// Picks the type for a newly created item. Each registered type with a remaining target goes
    /// into the pool once, then BLOCK is added map.petCount times, and one entry is drawn
    /// uniformly. For example, one type left and petCount 5 gives a 1 in 6 chance of that type.
    /// With nothing remaining, BLOCK is returned.
    /// </summary>
    public PMapData.E_TYPE GetCreatePetType()
    {
        if (0 < m_hashSpecialPetCount.Count)
        {
            m_listCreatePetType.Clear();

            foreach( KeyValuePair<int, int> pair in m_hashSpecialPetCount )
            {
                if ( 0 < GetSpecialPetCout((PMapData.E_TYPE)pair.Key) )
                {
                    m_listCreatePetType.Add((PMapData.E_TYPE)pair.Key);
                }
            }

            if (0 < m_listCreatePetType.Count)
            {
                for( int i = 0;i < GSingletonMono<PBlockManager>.Inst.map.petCount; ++i )
                {
                    m_listCreatePetType.Add(PMapData.E_TYPE.BLOCK);
                }

                int nRand = Random.Range(0, m_listCreatePetType.Count);
                return m_listCreatePetType[nRand];
            }            
        }

        return PMapData.E_TYPE.BLOCK;
    }

    #endregion

    #region Tail
    #endregion

    #region Virus
    /// <summary>
    /// Takes a random virus slot out of listSlot, so the caller's loop shrinks on each try, and
    /// returns a random four-way neighbour that passes the moving check, or null.
    /// </summary>
    private PBlockSlot _CreateVirus(List<PBlockSlot> listSlot)
    {
        int nRand = Random.Range(0, listSlot.Count);

        PBlockSlot slot = listSlot[nRand];
        listSlot.RemoveAt(nRand);

        return _FindDirSlot(slot.x, slot.y, false);
    }
    #endregion

    /// <summary>
    /// Returns the orthogonal neighbours of (x, y), in the order left, right, top, bottom, that
    /// exist and are either empty or hold a Normal item. The result is the shared m_listSlotTemp,
    /// so it is overwritten by the next call here or to _FindDirSlot.
    /// </summary>
    public List<PBlockSlot> FindSeedEnableSlot(int x, int y)
    {
        m_listSlotTemp.Clear();

        PBlockSlot slot = FindSlot(x - 1, y);
        if (null != slot)
        {
            if (null == slot.item || PBlockItem.E_TYPE.Normal == slot.item.type)
            {
                m_listSlotTemp.Add(slot);
            }
        }

        slot = FindSlot(x + 1, y);
        if (null != slot)
        {
            if (null == slot.item || PBlockItem.E_TYPE.Normal == slot.item.type)
            {
                m_listSlotTemp.Add(slot);
            }
        }

        slot = FindSlot(x, y - 1);
        if (null != slot)
        {
            if (null == slot.item || PBlockItem.E_TYPE.Normal == slot.item.type)
            {
                m_listSlotTemp.Add(slot);
            }
        }

        slot = FindSlot(x, y + 1);
        if (null != slot)
        {
            if (null == slot.item || PBlockItem.E_TYPE.Normal == slot.item.type)
            {
                m_listSlotTemp.Add(slot);
            }
        }

        return m_listSlotTemp;
    }


    #region Search
    /// <summary>
    /// Picks uniformly among the neighbours whose items pass the moving check in _IsEnableItem:
    /// four directions, plus the diagonals when Is8Way is set. Returns null when none qualify. It
    /// clears m_listSlotTemp, which FindSeedEnableSlot also returns.
    /// </summary>
    private PBlockSlot _FindDirSlot(int x, int y, bool Is8Way)
    {
        m_listSlotTemp.Clear();

        // Left
        if (_IsEnableItem(x - 1, y))
        {
            m_listSlotTemp.Add(FindSlot(x - 1, y));
        }

        // Right
        if (_IsEnableItem(x + 1, y))
        {
            m_listSlotTemp.Add(FindSlot(x + 1, y));
        }

        // Top
        if (_IsEnableItem(x, y - 1))
        {
            m_listSlotTemp.Add(FindSlot(x, y - 1));
        }

        // Bottom
        if (_IsEnableItem(x, y + 1))
        {
            m_listSlotTemp.Add(FindSlot(x, y + 1));
        }

        if (true == Is8Way)
        {
            // Left - Top
            if (_IsEnableItem(x - 1, y - 1))
            {
                m_listSlotTemp.Add(FindSlot(x - 1, y - 1));
            }

            // Right - Top
            if (_IsEnableItem(x + 1, y - 1))
            {
                m_listSlotTemp.Add(FindSlot(x + 1, y - 1));
            }

            // Left - Bottom
            if (_IsEnableItem(x - 1, y + 1))
            {
                m_listSlotTemp.Add(FindSlot(x - 1, y + 1));
            }

            // Right - Bottom
            if (_IsEnableItem(x + 1, y + 1))
            {
                m_listSlotTemp.Add(FindSlot(x + 1, y + 1));
            }
        }

        if (0 < m_listSlotTemp.Count)
        {
            return m_listSlotTemp[Random.Range(0, m_listSlotTemp.Count)];
        }

        return null;
    }

    private bool _AddSpecialItemDelete(List<PBlockSlot> listCheck, List<List<PBlockSlot>> listDelete, int x, int y, int nStep)
    {
        // The check skips the moving test, so locked items are still included, but cells without
        // an item are not.
        if (false == _IsEnableItem(x, y, false))
        {
            return false;
        }

        int n = x + y * m_map.width;
        PBlockSlot addSlot = m_slots[n];
        if (null != addSlot)
        {
            // listCheck acts as the "already scheduled" set across all waves of the caller.
            if (false == listCheck.Contains(addSlot))
            {
                // Grows listDelete with empty waves until index nStep exists. For example, a count
                // of 1 and nStep 3 adds three lists.
                while (nStep >= listDelete.Count)
                {
                    listDelete.Add(new List<PBlockSlot>());
                }

                listDelete[nStep].Add(addSlot);
                listCheck.Add(addSlot);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts the match through (nX, nY) and records its slots in m_listSearchTemp. The cell must
    /// hold a slot and an item, since its value is read directly. A value of 0 never matches. The
    /// horizontal run is tried first; if it has fewer than 3 cells, the vertical run is tried, and
    /// the first run found decides which crossing direction is then checked.
    /// </summary>
    private int _GetSameItemCount(int nX, int nY, out int nTotalHorz, out int nTotalVert, bool IsCheckSpecial)
    {
        E_SERACH_DIR eDirCheck = E_SERACH_DIR.Total;
        int nSearchValue = m_slots[nX + nY * m_map.width].item.value;

        nTotalHorz = 0;
        nTotalVert = 0;

        // Item Check
        if (0 == nSearchValue)
        {
            return 0;
        }


        m_listSearchTemp.Clear();

        // Check Dir
        if (3 <= (nTotalHorz = _GetSameItemCount(nX, nY, nSearchValue, E_SERACH_DIR.Horz, m_listSearchTemp, IsCheckSpecial)))
        {
            eDirCheck = E_SERACH_DIR.Vert;
        }
        else if (3 <= (nTotalVert = _GetSameItemCount(nX, nY, nSearchValue, E_SERACH_DIR.Vert, m_listSearchTemp, IsCheckSpecial)))
        {
            eDirCheck = E_SERACH_DIR.Horz;
        }

        // nMax is fixed before the loop, so slots added by crossing runs are not scanned again.
        // For example, from (2, 5) the run (2..4, 5) plus the column (4, 5..7) gives 3 + 3 = 6,
        // and the list holds 5 distinct slots.
        for (int i = 0, nMax = m_listSearchTemp.Count; i < nMax; ++i)
        {
            int nTemp = _GetSameItemCount(m_listSearchTemp[i].x, m_listSearchTemp[i].y, nSearchValue, eDirCheck, m_listSearchTemp, IsCheckSpecial);

            if (3 <= nTemp)
            {
                if (E_SERACH_DIR.Horz == eDirCheck)
                {
                    nTotalHorz = Mathf.Max(nTotalHorz, nTemp);
                }
                else
                {
                    nTotalVert = Mathf.Max(nTotalVert, nTemp);
                }
            }
        }

        return nTotalHorz + nTotalVert;
    }

    /// <summary>
    /// Finds the inclusive bounds of the same-value run through (nX, nY) along eDir. It extends
    /// left or up, then right or down, and stops at holes, empty slots, unmatchable items and other
    /// values. With IsCheckSpecial it also stops at grilled, pet, overlapped or random items. The
    /// origin is always inside the bounds, even if it fails the checks itself, because nBegin and
    /// nEnd start there.
    /// </summary>
    private void _GetGetSameItemOffset(int nX, int nY, int nValue, E_SERACH_DIR eDir, out int nBegin, out int nEnd, bool IsCheckSpecial)
    {
        if (E_SERACH_DIR.Horz == eDir)
        {
            nBegin = nX;
            nEnd = nX;

            // For example, row values [1, 3, 3, 3, 2] searched from x = 2 give nBegin 1 and nEnd
            // 3.
            for (int x = nX; x >= 0; --x)
            {
                int n = x + nY * m_map.width;

                if (null == m_slots[n] || null == m_slots[n].item || false == m_slots[n].item.enableMatching || nValue != m_slots[n].item.value)
                {
                    break;
                }

                if (true == IsCheckSpecial && ( true == m_slots[n].item.grill || PBlockItem.E_PET.Total != m_slots[n].item.pet || 1 < m_slots[n].item.overlapCount || 1 < m_slots[n].item.randomCount))
                {
                    break;
                }

                nBegin = x;
            }

            for (int x = nX + 1; x < m_map.width; ++x)
            {
                int n = x + nY * m_map.width;

                if (null == m_slots[n] || null == m_slots[n].item || false == m_slots[n].item.enableMatching || nValue != m_slots[n].item.value)
                {
                    break;
                }

                if (true == IsCheckSpecial && (true == m_slots[n].item.grill || PBlockItem.E_PET.Total != m_slots[n].item.pet || 1 < m_slots[n].item.overlapCount || 1 < m_slots[n].item.randomCount))
                {
                    break;
                }

                nEnd = x;
            }
        }
        else
        {
            nBegin = nY;
            nEnd = nY;

            for (int y = nY; y >= 0; --y)
            {
                int n = nX + y * m_map.width;

                if (null == m_slots[n] || null == m_slots[n].item || false == m_slots[n].item.enableMatching || nValue != m_slots[n].item.value)
                {
                    break;
                }

                if (true == IsCheckSpecial && (true == m_slots[n].item.grill || PBlockItem.E_PET.Total != m_slots[n].item.pet || 1 < m_slots[n].item.overlapCount || 1 < m_slots[n].item.randomCount))
                {
                    break;
                }

                nBegin = y;
            }

            for (int y = nY + 1; y < m_map.height; ++y)
            {
                int n = nX + y * m_map.width;

                if (null == m_slots[n] || null == m_slots[n].item || false == m_slots[n].item.enableMatching || nValue != m_slots[n].item.value)
                {
                    break;
                }

                if (true == IsCheckSpecial && (true == m_slots[n].item.grill || PBlockItem.E_PET.Total != m_slots[n].item.pet || 1 < m_slots[n].item.overlapCount || 1 < m_slots[n].item.randomCount))
                {
                    break;
                }

                nEnd = y;
            }
        }
    }

    /// <summary>
    /// Returns the run length when it is 3 or more, adding its slots to listData once each; shorter
    /// runs return 0 and add nothing. For example, bounds 1 and 3 give a count of 3.
    /// </summary>
    private int _GetSameItemCount(int nX, int nY, int nValue, E_SERACH_DIR eDir, List<PBlockSlot> listData, bool IsCheckSpecial)
    {
        int nBegin = 0;
        int nEnd = 0;

        _GetGetSameItemOffset(nX, nY, nValue, eDir, out nBegin, out nEnd, IsCheckSpecial);

        if (E_SERACH_DIR.Horz == eDir)
        {
            int nCount = nEnd - nBegin + 1;
            if (3 <= nCount)
            {
                for (int x = nBegin; x <= nEnd; ++x)
                {
                    int n = x + nY * m_map.width;

                    if (null != m_slots[n] && false == listData.Contains(m_slots[n]))
                    {
                        listData.Add(m_slots[n]);
                    }
                }

                return nCount;
            }
        }
        else
        {
            int nCount = nEnd - nBegin + 1;
            if (3 <= nCount)
            {
                for (int y = nBegin; y <= nEnd; ++y)
                {

                    int n = nX + y * m_map.width;

                    if (null != m_slots[n] && false == listData.Contains(m_slots[n]))
                    {
                        listData.Add(m_slots[n]);
                    }
                }

                return nCount;
            }
        }

        return 0;
    }
    #endregion

    /// <summary>
    /// With IsCheckMoving false, only bounds, slot and item are checked. The default also requires
    /// the slot's moving flag and the item's enableInputMoving, which is what swaps, hints and
    /// neighbour picks rely on.
    /// </summary>
    private bool _IsEnableItem(int x, int y, bool IsCheckMoving = true)
    {
        if (0 > x || m_map.width <= x || 0 > y || m_map.height <= y)
        {
            return false;
        }

        int n = x + y * m_map.width;
        if (null == m_slots[n])
        {
            return false;
        }

        if (true == IsCheckMoving && false == m_slots[n].moving)
        {
            return false;
        }

        if (null == m_slots[n].item)
        {
            return false;
        }

        if (true == IsCheckMoving && false == m_slots[n].item.enableInputMoving)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the four-character corner key from the cells up-left, up, left and at (x, y), with 1
    /// for a cell that exists. For example, corner (3, 0) next to filled cells (2, 0) and (3, 0)
    /// gives "0011".
    /// </summary>
    private string _GetTileName(int x, int y)
    {
        string nameTile = string.Empty;
        nameTile += (true == _IsEmptyBlock(x - 1, y - 1)) ? "0" : "1";
        nameTile += (true == _IsEmptyBlock(x, y - 1)) ? "0" : "1";
        nameTile += (true == _IsEmptyBlock(x - 1, y)) ? "0" : "1";
        nameTile += (true == _IsEmptyBlock(x, y)) ? "0" : "1";
        return nameTile;
    }

    /// <summary>
    /// Reads the map data, not m_slots, so it gives the same answer before slots exist. Coordinates
    /// off the board count as empty.
    /// </summary>
    private bool _IsEmptyBlock(int x, int y)
    {
        if (0 > x || m_map.width <= x || 0 > y || m_map.height <= y)
        {
            return true;
        }

        int n = x + y * m_map.width;

        if (0 == (int)m_map.data[n])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks at the neighbours of (x, y) in the order left, right, up, down (by 0 with i 0 and 1,
    /// then by 1), for an enabled cell not already in listData whose value is nValue. Only the wall
    /// flag of (x, y) on the side facing that neighbour is checked. The first match is appended and
    /// true is returned.
    /// </summary>
    private bool _FindHintNearSlot(int x, int y, int nValue, List<PBlockSlot> listData)
    {
        for (int by = 0; by < 2; ++by)
        {
            for (int i = 0; i < 2; ++i)
            {
                int bx = 1 - by;
                // i * 2 - 1 turns i = 0, 1 into -1, +1, and bx or by selects the axis, so the four
                // offsets are (-1, 0), (1, 0), (0, -1), (0, 1).
                int dx = x + bx * (i * 2 - 1);
                int dy = y + by * (i * 2 - 1);

                if( false == _IsEnableItem(dx, dy) )
                {
                    continue;
                }

                PBlockSlot slot = FindSlot(dx, dy);

                if (false == listData.Contains(slot) && nValue == GetItemValue(dx, dy))
                {
                    E_WALL eWall = E_WALL.Total;
                    if (x < dx && y == dy)
                    {
                        eWall = E_WALL.Right;
                    }
                    else if (x > dx && y == dy)
                    {
                        eWall = E_WALL.Left;
                    }
                    else if (x == dx && y < dy)
                    {
                        eWall = E_WALL.Bottom;
                    }
                    else if (x == dx && y > dy)
                    {
                        eWall = E_WALL.Top;
                    }

                    if (true == _EnableSlotWall(x, y, eWall))
                    {
                        listData.Add(slot);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Pairs a special item at (x, y) with the first open neighbour, in the order left, right, up,
    /// down, whose item passes the moving check. A Unicorn pairs with any such neighbour; other
    /// specials need a special neighbour. Returns the two slots, or null when the cell is not
    /// special or no neighbour qualifies.
    /// </summary>
    private List<PBlockSlot> _FindHintSpcial(int x, int y)
    {
        PBlockSlot slot = FindSlot(x, y);
        if (null == slot.item || PBlockItem.E_TYPE.Special != slot.item.type)
        {
            return null;
        }

        for (int by = 0; by < 2; ++by)
        {
            for (int i = 0; i < 2; ++i)
            {
                int bx = 1 - by;
                int dx = x + bx * (i * 2 - 1);
                int dy = y + by * (i * 2 - 1);

                if (false == _IsEnableItem(dx, dy))
                {
                    continue;
                }

                PBlockSlot slotTemp = FindSlot(dx, dy);

                if ( PBlockItem.E_SPECIAL.Unicorn == slot.item.special || PBlockItem.E_TYPE.Special == slotTemp.item.type)
                {
                    E_WALL eWall = E_WALL.Total;
                    if (x < dx && y == dy)
                    {
                        eWall = E_WALL.Right;
                    }
                    else if (x > dx && y == dy)
                    {
                        eWall = E_WALL.Left;
                    }
                    else if (x == dx && y < dy)
                    {
                        eWall = E_WALL.Bottom;
                    }
                    else if (x == dx && y > dy)
                    {
                        eWall = E_WALL.Top;
                    }

                    if( true == _EnableSlotWall(x, y, eWall) )
                    {
                        return new List<PBlockSlot>() { slot, slotTemp };
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Given the three window values, returns the index that is not part of the first equal pair
    /// found, or -1 when all differ. For example, {1, 2, 1} matches 0 and 2 and returns 1; {4, 4,
    /// 4} matches 0 and 1 and returns 2.
    /// </summary>
    private int _FindSelHintOtherValue(int[] nValues)
    {
        List<int> listCheck = new List<int>();
        for (int i = 0; i < nValues.Length; ++i)
        {
            listCheck.Add(i);
        }

        for (int i = 0; i < nValues.Length - 1; ++i)
        {
            for (int k = i + 1; k < nValues.Length; ++k)
            {
                if (nValues[i] == nValues[k])
                {
                    listCheck.Remove(i);
                    listCheck.Remove(k);
                    return listCheck[0];
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Fills nValues with the values of three consecutive cells to the right of or below (x, y) and
    /// returns false at the first cell with value 0. Entries after that cell keep their values from
    /// the previous window.
    /// </summary>
    private bool _IsEnabledHint(int x, int y, E_SERACH_DIR eDir, ref int[] nValues)
    {
        if( E_SERACH_DIR.Horz == eDir )
        {
            for (int i = 0; i < nValues.Length; ++i)
            {
                if( 0 == (nValues[i] = GetItemValue(x + i, y)) )
                {
                    return false;
                }
            }
        }
        else
        {
            for (int i = 0; i < nValues.Length; ++i)
            {
                if (0 == (nValues[i] = GetItemValue(x, y + i)) )
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Closes one side of the slot at (x, y). Coordinates off the board are ignored, so walls on
    /// the board edge only close the side of the slot inside it.
    /// </summary>
    private void _SetSlotWall(int x, int y, E_WALL eWall)
    {
        if (0 > x || m_map.width <= x || 0 > y || m_map.height <= y)
        {
            return;
        }

        int n = x + y * m_map.width;

        switch (eWall)
        {
            case E_WALL.Left: { m_slots[n].enableLeft = false; } break;
            case E_WALL.Right: { m_slots[n].enableRight = false; } break;
            case E_WALL.Top: { m_slots[n].enableTop = false; } break;
            case E_WALL.Bottom: { m_slots[n].enableBottom = false; } break;
        }
    }

    /// <summary>
    /// Returns whether the given side of (x, y) is open. It returns false off the board and for
    /// E_WALL.Total.
    /// </summary>
    private bool _EnableSlotWall(int x, int y, E_WALL eWall)
    {
        if (0 > x || m_map.width <= x || 0 > y || m_map.height <= y)
        {
            return false;
        }

        int n = x + y * m_map.width;

        switch (eWall)
        {
            case E_WALL.Left: { return m_slots[n].enableLeft; }
            case E_WALL.Right: { return m_slots[n].enableRight; }
            case E_WALL.Top: { return m_slots[n].enableTop; }
            case E_WALL.Bottom: { return m_slots[n].enableBottom; }
        }

        return false;
    }
}
