using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using VoxelBusters.DesignPatterns;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

// 클라우드 key/value 저장소. 키와 값의 형식은 GCryptPlayerPrefs 와 같다
// (int/float 는 InvariantCulture 문자열, bool 은 "1"/"0", list 는 문자열의 JSON 배열, dictionary 는 JSON 객체)
public class VELROBEXCloudServiceManager : GSingletonMono<VELROBEXCloudServiceManager>
{
    public delegate void funcSynchronise(bool success);
    public delegate void funcChanged(eCloudDataStoreValueChangeReason reason);

    bool m_IsInit = false;
    bool m_IsEnabledCloudService = false;

    funcSynchronise m_callbackSynchronise = null;
    funcChanged m_callbackChanged = null;

    public bool isEnabledCloudService
    {
        get { return m_IsEnabledCloudService; }
        set { m_IsEnabledCloudService = value; }
    }

    public funcSynchronise callbackSynchronise
    {
        get { return m_callbackSynchronise; }
        set { m_callbackSynchronise = value; }
    }

    public funcChanged callbackChanged
    {
        get { return m_callbackChanged; }
        set { m_callbackChanged = value; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        CloudServices.KeyValueStoreDidInitialiseEvent += OnKeyValueStoreInitialised;
        CloudServices.KeyValueStoreDidSynchroniseEvent += OnKeyValueStoreDidSynchronise;
        CloudServices.KeyValueStoreDidChangeExternallyEvent += OnKeyValueStoreChanged;
    }

    void OnDisable()
    {
        CloudServices.KeyValueStoreDidInitialiseEvent -= OnKeyValueStoreInitialised;
        CloudServices.KeyValueStoreDidSynchroniseEvent -= OnKeyValueStoreDidSynchronise;
        CloudServices.KeyValueStoreDidChangeExternallyEvent -= OnKeyValueStoreChanged;
    }

    public void Init()
    {
        if (m_IsInit)
        {
            return;
        }

        NPBinding.CloudServices.Initialise();
    }

    // 클라우드 동기화 요청. 응답은 callbackSynchronise 로
    public void Synchronise()
    {
        if (false == m_IsEnabledCloudService)
        {
            Debug.LogWarning("VELROBEXCloudServiceManager::Synchronise cloud service is not enabled");
            if (null != m_callbackSynchronise) { m_callbackSynchronise.Invoke(false); }
            return;
        }

        Init();
        NPBinding.CloudServices.Synchronise();
    }

    // =========================
    public void SetInt(string key, int value)
    {
        _SetRaw(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        string str = _GetRaw(key);
        int value;
        if (null == str || !int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return defaultValue;

        return value;
    }

    public void SetFloat(string key, float value)
    {
        _SetRaw(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        string str = _GetRaw(key);
        float value;
        if (null == str || !float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return defaultValue;

        return value;
    }

    public void SetBool(string key, bool value)
    {
        _SetRaw(key, value ? "1" : "0");
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        string str = _GetRaw(key);
        if ("1" == str)
            return true;
        if ("0" == str)
            return false;

        return defaultValue;
    }

    // null 은 값 없음: GetString 은 기본값
    public void SetString(string key, string value)
    {
        if (null == value)
        {
            if (m_IsEnabledCloudService)
            {
                NPBinding.CloudServices.RemoveKey(key);
            }
            return;
        }

        _SetRaw(key, value);
    }

    public string GetString(string key, string defaultValue = "")
    {
        string str = _GetRaw(key);
        return null == str ? defaultValue : str;
    }

    public void SetList(string key, IList list)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append('[');
        if (null != list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (0 < i)
                    sb.Append(',');
                _WriteJsonString(sb, _ToText(list[i]));
            }
        }
        sb.Append(']');
        _SetRaw(key, sb.ToString());
    }

    // 문자열 리스트, 키가 없으면 null
    public IList GetList(string key)
    {
        string str = _GetRaw(key);
        if (null == str)
            return null;

        try
        {
            int pos = 0;
            List<object> list = new List<object>();
            _Expect(str, ref pos, '[');
            _SkipSpace(str, ref pos);
            if (pos < str.Length && ']' == str[pos])
                return list;

            while (true)
            {
                list.Add(_ReadJsonString(str, ref pos));
                _SkipSpace(str, ref pos);
                if (pos < str.Length && ',' == str[pos])
                {
                    ++pos;
                    continue;
                }
                _Expect(str, ref pos, ']');
                return list;
            }
        }
        catch (FormatException e)
        {
            Debug.LogWarning(string.Format("VELROBEXCloudServiceManager.GetList({0}) bad data: {1}", key, e.Message));
            return null;
        }
    }

    public void SetDictionary(string key, IDictionary dic)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append('{');
        if (null != dic)
        {
            int nCount = 0;
            foreach (DictionaryEntry entry in dic)
            {
                if (0 < nCount++)
                    sb.Append(',');
                _WriteJsonString(sb, _ToText(entry.Key));
                sb.Append(':');
                _WriteJsonString(sb, _ToText(entry.Value));
            }
        }
        sb.Append('}');
        _SetRaw(key, sb.ToString());
    }

    // Dictionary<string, object> (값은 문자열), 키가 없으면 null
    public IDictionary GetDictionary(string key)
    {
        string str = _GetRaw(key);
        if (null == str)
            return null;

        try
        {
            int pos = 0;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            _Expect(str, ref pos, '{');
            _SkipSpace(str, ref pos);
            if (pos < str.Length && '}' == str[pos])
                return dic;

            while (true)
            {
                string k = _ReadJsonString(str, ref pos);
                _Expect(str, ref pos, ':');
                dic[k ?? string.Empty] = _ReadJsonString(str, ref pos);
                _SkipSpace(str, ref pos);
                if (pos < str.Length && ',' == str[pos])
                {
                    ++pos;
                    continue;
                }
                _Expect(str, ref pos, '}');
                return dic;
            }
        }
        catch (FormatException e)
        {
            Debug.LogWarning(string.Format("VELROBEXCloudServiceManager.GetDictionary({0}) bad data: {1}", key, e.Message));
            return null;
        }
    }

    // =========================
    void OnKeyValueStoreInitialised(bool _success)
    {
        m_IsInit = _success;
    }

    void OnKeyValueStoreDidSynchronise(bool _success)
    {
        if (null != m_callbackSynchronise)
        {
            m_callbackSynchronise.Invoke(_success);
        }
    }

    void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys)
    {
        if (null != m_callbackChanged)
        {
            m_callbackChanged.Invoke(_reason);
        }
    }

    // 서비스가 꺼져 있으면 읽지도 쓰지도 않는다
    void _SetRaw(string key, string value)
    {
        if (false == m_IsEnabledCloudService)
        {
            Debug.LogWarning("VELROBEXCloudServiceManager::Set " + key + " cloud service is not enabled");
            return;
        }

        NPBinding.CloudServices.SetString(key, value);
    }

    string _GetRaw(string key)
    {
        if (false == m_IsEnabledCloudService)
        {
            Debug.LogWarning("VELROBEXCloudServiceManager::Get " + key + " cloud service is not enabled");
            return null;
        }

        return NPBinding.CloudServices.GetString(key);
    }

    static string _ToText(object obj)
    {
        if (null == obj)
            return null;

        return Convert.ToString(obj, CultureInfo.InvariantCulture);
    }

    // ---- JSON 문자열 ----
    static void _WriteJsonString(StringBuilder sb, string str)
    {
        if (null == str)
        {
            sb.Append("null");
            return;
        }

        sb.Append('"');
        for (int i = 0; i < str.Length; ++i)
        {
            char c = str[i];
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < 0x20)
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    else
                        sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void _SkipSpace(string str, ref int pos)
    {
        while (pos < str.Length && char.IsWhiteSpace(str[pos]))
            ++pos;
    }

    static void _Expect(string str, ref int pos, char c)
    {
        _SkipSpace(str, ref pos);
        if (pos >= str.Length || str[pos] != c)
            throw new FormatException(string.Format("'{0}' expected at {1}", c, pos));
        ++pos;
    }

    static string _ReadJsonString(string str, ref int pos)
    {
        _SkipSpace(str, ref pos);
        if (pos + 4 <= str.Length && string.CompareOrdinal(str, pos, "null", 0, 4) == 0)
        {
            pos += 4;
            return null;
        }

        _Expect(str, ref pos, '"');
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            if (pos >= str.Length)
                throw new FormatException("unterminated string");

            char c = str[pos++];
            if ('"' == c)
                return sb.ToString();

            if ('\\' != c)
            {
                sb.Append(c);
                continue;
            }

            if (pos >= str.Length)
                throw new FormatException("bad escape");

            char e = str[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    if (pos + 4 > str.Length)
                        throw new FormatException("bad escape");
                    sb.Append((char)int.Parse(str.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    pos += 4;
                    break;
                default: sb.Append(e); break;
            }
        }
    }
}
