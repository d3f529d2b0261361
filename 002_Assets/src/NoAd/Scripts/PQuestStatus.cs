/*
 * Holds one quest's progress (a sequence number, a count, and rewarded, complete and new flags),
 * each kept in a GCryptValue wrapper. It converts a whole collection to and from strings with the
 * fields joined by '&'. String2Value rebuilds a map keyed by each parsed sequence number from a
 * string-keyed source. Value2String writes strings under the same integer keys the source map
 * uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// 미션 별 진행 상황
public class PQuestStatus
{
    public int
    csvSeq
    {
        get
        {
            // Each wrapper is built on first get or set, so the properties work without a
            // constructor and never touch a null wrapper.
            if(null == this.m_cvCSVSeq)
            {
                this.m_cvCSVSeq = new GCryptValue<int>();
            }

            return this.m_cvCSVSeq.value;
        }
        set
        {
            if(null == this.m_cvCSVSeq)
            {
                this.m_cvCSVSeq = new GCryptValue<int>();
            }

            this.m_cvCSVSeq.value = value;
        }
    }
    GCryptValue<int>
        m_cvCSVSeq;

    public int
    count
    {
        get
        {
            if(null == this.m_cvCount)
            {
                this.m_cvCount = new GCryptValue<int>();
            }

            return this.m_cvCount.value;
        }
        set
        {
            if(null == this.m_cvCount)
            {
                this.m_cvCount = new GCryptValue<int>();
            }

            this.m_cvCount.value = value;
        }
    }
    GCryptValue<int>
        m_cvCount;
    public bool
    isRewared
    {
        get
        {
            if(null == this.m_cvRewared)
            {
                this.m_cvRewared = new GCryptValue<bool>();
            }

            return this.m_cvRewared.value;
        }
        set
        {
            if(null == this.m_cvRewared)
            {
                this.m_cvRewared = new GCryptValue<bool>();
            }

            this.m_cvRewared.value = value;
        }
    }
    GCryptValue<bool>
        m_cvRewared;
    public bool
    isComplete
    {
        get
        {
            if(null == this.m_cvComplete)
            {
                this.m_cvComplete = new GCryptValue<bool>();
            }

            return this.m_cvComplete.value;
        }
        set
        {
            if(null == this.m_cvComplete)
            {
                this.m_cvComplete = new GCryptValue<bool>();
            }

            this.m_cvComplete.value = value;
        }
    }
    GCryptValue<bool>
        m_cvComplete;
    public bool
    isNew
    {
        get
        {
            if(null == this.m_cvNew)
            {
                this.m_cvNew = new GCryptValue<bool>();
            }

            return this.m_cvNew.value;
        }
        set
        {
            if(null == this.m_cvNew)
            {
                this.m_cvNew = new GCryptValue<bool>();
            }

            this.m_cvNew.value = value;
        }
    }
    GCryptValue<bool>
        m_cvNew;

    /// <summary>
    /// Field order must match the indices read in _String2Value; for example seq 12, count 3,
    /// rewarded, not complete, new gives "12&amp;3&amp;True&amp;False&amp;True".
    /// </summary>
    private static string
    _Value2String(PQuestStatus data)
    {
        return string.Format("{0}&{1}&{2}&{3}&{4}", data.csvSeq, data.count, data.isRewared, data.isComplete, data.isNew);
    }

    private static PQuestStatus
    _String2Value(string str)
    {
        PQuestStatus    res = new PQuestStatus();

        // The string needs at least five '&'-separated parts; fewer makes the indexing below
        // throw.
        string[]    arr = str.Split('&');

        res.csvSeq      = GValueParse.IntParse(arr[0]);
        res.count       = GValueParse.IntParse(arr[1]);
        res.isRewared   = GValueParse.BoolParse(arr[2]);
        res.isComplete  = GValueParse.BoolParse(arr[3]);
        res.isNew       = GValueParse.BoolParse(arr[4]);

        return res;
    }

    public static void
    String2Value(Dictionary<int, PQuestStatus> listDst, System.Collections.IDictionary listSrc)
    {
        // Cleared before the null check, so a null source leaves the destination empty rather than
        // unchanged.
        listDst.Clear();

        if(null == listSrc) return;

        // The source must really be a Dictionary<string, object> with string values, or the casts
        // throw; its keys are not used.
        Dictionary<string, object>  hash = (Dictionary<string, object>)listSrc;

        foreach(KeyValuePair<string, object> v in hash)
        {
            PQuestStatus    qs = _String2Value((string)v.Value);

            // Keyed by the parsed csvSeq, so two entries with the same sequence number make Add
            // throw.
            listDst.Add(qs.csvSeq, qs);
        }
    }

    public static Dictionary<int, string>
    Value2String(Dictionary<int, PQuestStatus> listSrc)
    {
        // Keys come from the source map, not from each status's csvSeq, so the two directions
        // agree only if they match.
        Dictionary<int, string>     res = new Dictionary<int, string>();

        foreach(KeyValuePair<int, PQuestStatus> v in listSrc)
        {
            res.Add(v.Key, _Value2String(v.Value));
        }

        return res;
    }
}
