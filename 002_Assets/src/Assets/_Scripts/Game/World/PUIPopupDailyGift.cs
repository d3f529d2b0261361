/*
 * Daily gift popup: each opening first records at most one attendance per local calendar day,
 * drawing a random daily gift row into the user's status list. It then builds seven day nodes from
 * scratch. Nodes are destroyed on close, and while enabled the popup is pushed on PEscapeManager
 * with "OnClose".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 일일 선물 : 하루에 한 번 출석하면 그날의 선물(일일 선물 표에서 확률로 뽑음)이 하나 생기고,
// 날짜마다 PUIPopupDailyGiftNode 하나가 그날의 선물을 보여준다 (아직 오지 않은 날은 잠김)
public class PUIPopupDailyGift : PUIBase
{
    // 한 주기의 날 수 (다 차면 다음 출석 때 새 주기)
    public const int DAY_COUNT = 7;

    private const string NODE_PREFAB = "Prefabs/Popup/WorldMap/Daily Gift (Day)";

    public UIGrid grid;

    private List<PUIPopupDailyGiftNode> listNode = new List<PUIPopupDailyGiftNode>();

    public override void OnEnable()
    {
        base.OnEnable();

        CheckToday();
        MakeNodeList();

        GSingletonMono<PEscapeManager>.Inst.Push( this.gameObject, "OnClose" );
    }

    private void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop( this.gameObject );
    }

    public void OnClose()
    {
        CleanNode();
        gameObject.SetActive( false );
    }

    // 오늘 처음 열었다면 오늘의 선물을 추가
    private void CheckToday()
    {
        PUserManager user = GSingletonMono<PUserManager>.Inst;
        // The local date as year, month and day digits; a match with the saved string means
        // today's gift is already recorded.
        string today = DateTime.Now.ToString( "yyyyMMdd" );
        if( today == user.StrDailyGift )
        {
            return;
        }

        // With no row drawn nothing is saved, so StrDailyGift keeps its old value and the next
        // opening tries again.
        PDailyGift csv = GSingletonMono<PCsvManager>.Inst.csvDailyGift.GetRandom();
        if( null == csv )
        {
            Debug.LogError( "PUIPopupDailyGift:CheckToday() no daily gift" );
            return;
        }

        // A full cycle is wiped before adding: after seven entries, the eighth attendance leaves a
        // list of one.
        if( DAY_COUNT <= user.listDailyGiftStatus.Count )
        {
            user.listDailyGiftStatus.Clear();
        }

        PDailyGiftStatus status = new PDailyGiftStatus();
        status.csvSeq = csv.seq;
        status.rewarded = false;
        status.expireTime = string.Empty;
        user.listDailyGiftStatus.Add( status );

        // DailyGiftCnt keeps counting across cycles; only the status list is reset.
        user.DailyGiftCnt++;
        user.StrDailyGift = today;
        user.changed = true;
    }

    // 노드는 남은 시간 상태를 들고 있으므로 열 때마다 새로 만든다
    private void CleanNode()
    {
        for( int i = 0; i < listNode.Count; ++i )
        {
            if( null == listNode[i] )
            {
                continue;
            }
            GameObject go = listNode[i].gameObject;
            go.SetActive( false );
            // Destroy only takes effect at the end of the frame, so the node is hidden and
            // unparented first to keep it out of the grid that MakeNodeList repositions in the
            // same frame.
            go.transform.parent = null;
            Destroy( go );
        }
        listNode.Clear();
    }

    private void MakeNodeList()
    {
        CleanNode();

        for( int i = 0; i < DAY_COUNT; ++i )
        {
            GameObject go = Instantiate( Resources.Load( NODE_PREFAB ) ) as GameObject;
            PUIPopupDailyGiftNode node = null == go ? null : go.GetComponent<PUIPopupDailyGiftNode>();
            if( null == node )
            {
                Debug.LogError( "PUIPopupDailyGift:MakeNodeList() not found prefab" );
                // Stops at the first bad instance, keeping the nodes made so far and skipping
                // grid.Reposition.
                return;
            }

            Transform tm = go.transform;
            tm.parent = grid.transform;
            tm.localPosition = Vector3.zero;
            tm.localScale = Vector3.one;
            go.SetActive( true );

            node.lbDay.text = (i + 1).ToString();
            // Init gets the zero-based index while the label is one-based, e.g. index 0 is
            // labelled 1.
            node.Init( i );
            listNode.Add( node );
        }

        grid.Reposition();
    }
}
