/*
 * Loads a stage map from a Unity text resource holding Base64 text, then decodes and deserializes
 * a fixed sequence of sections from it. The required sections are the header, the tile list and
 * the vertical and horizontal wall lists; the tail, the extra settings with linked tiles and the
 * bomb timer are optional. After a successful read, ParseHeader copies header values into the
 * board properties, and ParseTile expands the tile list into a flat per-cell type array. The Reset
 * methods return each section object to its default state.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class Tile
{
    public int idx;
    public int x;
    public int y;
    public int val;
    public bool active;
    public int linkX;
    public int linkY;
}

[System.Serializable]
public class Wall
{
    public int idx;
    public int x;
    public int y;
    public bool active;
}

[System.Serializable]
public class MapFileHeader
{
    public int moveCnt = 0;
    public int petCnt = 0;
    public int score = 0;
    public int[] step = new int[3];
    public int tileCnt = 0;
    public bool tutorial = false;
    public int specialMissionCnt;
    public EMission[] missionType = new EMission[3];
    public int[] missionCnt = new int[3];
    public bool[] isSpecialPet = new bool[5];
    public int[] specialPetCnt = new int[5];
    /// <summary>
    /// Nine entries, copied one-to-one into PMapData.createItem by ParseTile.
    /// </summary>
    public bool[] isStartPoint = new bool[9];
    public int[] zomebieHP = new int[3];
    public int[] zombiePeriod = new int[3];
    public int rndSkillZombieHP;

    public void
    Reset()
    {
        int i;

        this.moveCnt = 0;
        this.petCnt = 0;
        this.score = 0;
        for ( i = 0 ; i < this.step.Length ; i ++ )
            this.step[i] = 0;
        // Reset sets tileCnt to 9 rather than 0, which matches the 9 by 9 layout that ParseTile
        // reads tiles from.
        this.tileCnt = 9;
        this.tutorial = false;
        this.specialMissionCnt = 0;
        for ( i = 0 ; i < this.missionType.Length ; i ++ )
            this.missionType[i] = EMission.NONE;
        for ( i = 0 ; i < this.isSpecialPet.Length ; i ++ )
            this.isSpecialPet[i] = false;
        for ( i = 0 ; i < this.specialPetCnt.Length ; i ++ )
            this.specialPetCnt[i] = 0;
        for ( i = 0 ; i < this.isStartPoint.Length ; i ++ )
            this.isStartPoint[i] = false;
        for ( i = 0 ; i < this.zomebieHP.Length ; i ++ )
            this.zomebieHP[i] = 0;
        for ( i = 0 ; i < this.zombiePeriod.Length ; i ++ )
            this.zombiePeriod[i] = 0;
        this.rndSkillZombieHP = 0;
    }
}

[System.Serializable]
public class TestHeader
{
    public int x;
    public int y;
}

[System.Serializable]
public class MapFileTail
{
    public bool isMissionDst = false;
    /// <summary>
    /// These defaults of -1 fall outside any board coordinate, and Reset restores them.
    /// </summary>
    public int missionDstX = -1;
    public int missionDstY = -1;

    public void
    Reset()
    {
        this.isMissionDst = false;
        this.missionDstX = -1;
        this.missionDstY = -1;
    }
}

[System.Serializable]
public class ExtSetting
{
    public PItemManager.E_TYPE[] booster = new PItemManager.E_TYPE[3];
    /// <summary>
    /// Holds 75 entries, the same as the numeric value of PMapData.E_TYPE.TOTAL.
    /// </summary>
    public int[] counter = new int[75];

    public void
    Reset()
    {
        for ( int i = 0 ; i < this.booster.Length ; i ++ )
            this.booster[i] = PItemManager.E_TYPE.Total;
        for ( int i = 0 ; i < this.counter.Length ; i ++ )
            this.counter[i] = 0;
    }
}

[System.Serializable]
public class BombTimerSetting
{
    /// <summary>
    /// Both bounds default to -1, and they keep that value when a map file has no bomb timer
    /// section.
    /// </summary>
    public int bombTimerMin = -1;
    public int bombTimerMax = -1;

    public void
    Reset()
    {
        this.bombTimerMin = -1;
        this.bombTimerMax = -1;
    }
}


public class PMapData
{
    public enum E_TYPE
    {
        NONE    = 0,
        ROCK    = 1,    //  돌
        VIRUS   = 2,    //  바이러스
        MISSION_DST     = 3,    //  임무 도착지점
        ICE     = 4,    //  얼음
        BOMB    = 5,//폭탄
        CARROT  = 6,//당근
        WARP    = 7,//워프
        FOOT    = 8,

// 장애물 규모의 오브젝트
        BOARD   = 16,//판자
        BOARD_BOX = 17,//판자 상자
        BOARD_2BOX = 18,//판자 2박스
        BOARD_GRILL = 19,//판자 그릴
        BOX     = 20,//상자
        BOX2    = 21,//2박스
        GRILL   = 22,//그릴
        VACCINE = 23,//백신,지뢰,뫼비우스 고리
        SEED_BOTTLE = 24,//새싹병
        VIRUS_BOTTLE = 25,//바이러스병
        SEED    = 26,//새싹
        ERASE = 29,
// 1~3단계 바이러스 규모의 오브젝트
        BLOCK   = 30,
        ZOMBIE1 = 31,
        ZOMBIE2 = 32,
        ZOMBIE3 = 33,

        PET1 = 37,
        PET2 = 38,
        PET3 = 39,
        PET4 = 40,
        PET5 = 41,
        PET6 = 42,
        TP1 = 43,
        TP2 = 44,
        SPET1 = 48,//특수 블록
        SPET2 = 49,
        SPET3 = 50,
        SPET4 = 51,
        SPET5 = 52,

        BoardEmptyBlock = 60,
        BlockEmptyNormal = 61,

        Block_BossAttack1 = 70,

        /// <summary>
        /// These implicit values continue from 70: Special_Horz is 71, Special_Vert 72,
        /// Special_Bomb 73, Special_Unicorn 74 and TOTAL 75.
        /// </summary>
        Special_Horz,
        Special_Vert,
        Special_Bomb,
        Special_Unicorn,
        
        TOTAL,

        /// <summary>
        /// These aliases bound the range 71 to 73, so Special_Unicorn falls outside it.
        /// </summary>
        PetSpecialFirst = Special_Horz,     // 랜덤 스킬 보상 : 해당 펫의 특수 블록 (가로, 세로, 폭탄)
        PetSpecialLast = Special_Bomb,
    }

    //  해당 게임 모드 정의
    public enum E_MODE
    {
        TimeLimit,  // 시간제한
        MoveLimit,  //  수 제한
        Total,
    }
    
    public int                     width { set; get; }            //  게임 보드 크기
    public int                     height { set; get; }           //  게임 보드 크기
    /// <summary>
    /// ParseTile fills this from header.isStartPoint, so it has nine entries after a load.
    /// </summary>
    public bool[]                  createItem { set; get; }
    /// <summary>
    /// Stored row-major at index y*width+x and filled by ParseTile.
    /// </summary>
    public E_TYPE[]                 data{ set; get; }               //  게임 보드 지형 정보
    public E_MODE                   mode{ set; get; }
    public int                      limit { set; get; }            //  시간, 수
    public int                      petCount { set; get; }         //  펫 갯수
    public int                     rndSkillZombieHP { set; get; }
    public int                      score { set; get; }            //  클리어 점수
    /// <summary>
    /// After ParseHeader, step, missionType and missionCnt are the header's own array objects, so
    /// changing an element here also changes header.
    /// </summary>
    public int[]                    step { set; get; }             //  별 단계
    public EMission[]               missionType { set; get; }
    public int[]                    missionCnt { set; get; } //  각각의 임무 갯수

    public MapFileHeader
        header = new MapFileHeader();
    public List<Tile>
        tiles = new List<Tile>();
    public List<Wall>
        wallVert = new List<Wall>();
    public List<Wall>
        wallHori = new List<Wall>();

    public List<MapFileTail>
        tail = new List<MapFileTail>();

    public ExtSetting
        extSetting = new ExtSetting();
    /// <summary>
    /// The optional sections keep their earlier objects when the file has no data for them.
    /// </summary>
    public List<Tile>
        tilesLink = new List<Tile>();
    public BombTimerSetting
        bombTimer = new BombTimerSetting();

    /// <summary>
    /// Returns false when the resource is missing or a required section cannot be read. ParseHeader
    /// and ParseTile run only after a successful read, so on false the board properties keep
    /// whatever they held before.
    /// </summary>
    public bool
    Load(string strFile)
    {
        Debug.Log("PMapData:Load() strFile=" + strFile);

        TextAsset   file = Resources.Load(strFile) as TextAsset;
        if ( null == file )
            return false;

        try
        {
            BinaryFormatter b = new BinaryFormatter();
            // Decoding the asset's Base64 text gives the byte stream from which every section is
            // read in turn.
            MemoryStream m = new MemoryStream(System.Convert.FromBase64String(file.text));
            // The four required sections must appear in this order. Any failure here jumps to the
            // outer catch, and Load returns false.
            this.header = (MapFileHeader)b.Deserialize(m);
            this.tiles = (List<Tile>)b.Deserialize(m);
            this.wallVert = (List<Wall>)b.Deserialize(m);
            this.wallHori = (List<Wall>)b.Deserialize(m);
            
            // Each optional section is read in its own try, so a file that ends early still loads.
            // On failure the field keeps whatever it held before this call.
            try
            {
                this.tail = (List<MapFileTail>)b.Deserialize(m);
            }
            catch
            {
            }

            try
            {
                // If extSetting reads but tilesLink fails, the new extSetting is kept while
                // tilesLink keeps its earlier value.
                this.extSetting = (ExtSetting)b.Deserialize(m);
                this.tilesLink = (List<Tile>)b.Deserialize(m);
            }
            catch
            {
            }

            try
            {
                this.bombTimer = (BombTimerSetting)b.Deserialize(m);
            }
            catch
            {
            }

            m.Close();
        }
        catch( Exception ex )
        {
            Debug.LogError("PMapData:Load() expcetion " + strFile + ex);
            return false;
        }

        this.ParseHeader();
        this.ParseTile();

        return true;
    }

    void
    ParseHeader()
    {
        // The board is square, because width and height both come from tileCnt.
        this.width = this.header.tileCnt;
        this.height = this.header.tileCnt;

        this.limit = this.header.moveCnt;
        this.petCount = this.header.petCnt;
        this.rndSkillZombieHP = this.header.rndSkillZombieHP;
        this.score = this.header.score;
        this.step = this.header.step;
        this.missionType = this.header.missionType;
        this.missionCnt = this.header.missionCnt;
    }

    void
    ParseTile()
    {
        this.createItem = new bool[9];
        for ( int i = 0 ; i < this.createItem.Length ; i ++ )
            this.createItem[i] = this.header.isStartPoint[i];

        // Cells the loops below do not reach stay E_TYPE.NONE (the default value 0); this happens
        // when tileCnt is greater than 9.
        this.data = new E_TYPE[this.width*this.height];
        // Tiles are stored in a fixed 9-wide layout, so the source index uses a stride of 9 while
        // the destination uses width. For example, with tileCnt 7, cell x 2, y 3 reads tiles[29]
        // and writes data[23].
        for ( int y = 0 ; y < 9 ; y ++ )
        {
            if ( this.height <= y )
                break;
            for ( int x = 0 ; x < 9 ; x ++ )
            {
                if ( this.width <= x )
                    break;

                int     nIdx = y*9+x;

                int     nIdxData = y*this.width+x;

                // tiles must reach index (rows-1)*9+(cols-1), with rows and cols capped at 9.
                // Otherwise this throws ArgumentOutOfRangeException, which propagates out of Load
                // because ParseTile runs outside its try.
                E_TYPE  type = (E_TYPE)this.tiles[nIdx].val;

                this.data[nIdxData] = type;
            }
        }
    }
}
