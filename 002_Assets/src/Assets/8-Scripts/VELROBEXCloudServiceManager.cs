/*
 * Stores typed values in the plugin's cloud key/value store as strings: int and float as
 * invariant-culture text, bool as "1" or "0", and lists and dictionaries through the
 * GCryptPlayerPrefs text converters. Every read and write goes through _SetRaw or _GetRaw. While
 * isEnabledCloudService is false, these skip the plugin: writes are dropped and reads return null,
 * so getters give their defaults. Init asks the plugin to initialise, and the initialise event
 * stores the result in m_IsInit. Synchronise reports through callbackSynchronise, and external
 * changes reach callbackChanged with only the reason.
 */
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

    /// <summary>
    /// This is set only by the initialise event, so any Init call made before that event arrives
    /// calls Initialise on the plugin again.
    /// </summary>
    bool m_IsInit = false;
    /// <summary>
    /// Starts false, so nothing is read from or written to the cloud until a caller enables the
    /// service.
    /// </summary>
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
            // When the service is disabled, the answer still comes through the same callback,
            // synchronously and with false.
            if (null != m_callbackSynchronise) { m_callbackSynchronise.Invoke(false); }
            return;
        }

        // Init is skipped when an earlier initialise already succeeded.
        Init();
        NPBinding.CloudServices.Synchronise();
    }

    // =========================
    public void SetInt(string key, int value)
    {
        // Invariant culture keeps the text independent of the device locale; for example, -1234 is
        // always stored as "-1234".
        _SetRaw(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        string str = _GetRaw(key);
        int value;
        // A missing key or unparsable text gives the default; for example, a stored "12.5" fails
        // the integer parse.
        if (null == str || !int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return defaultValue;

        return value;
    }

    public void SetFloat(string key, float value)
    {
        // The "R" round-trip format lets GetFloat parse back the same float value.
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
        // Any other stored text, including "true", falls through to the default.
        if ("1" == str)
            return true;
        if ("0" == str)
            return false;

        return defaultValue;
    }

    // null 은 값 없음: GetString 은 기본값
    public void SetString(string key, string value)
    {
        // A null value removes the key instead of storing anything. When the service is disabled,
        // nothing happens and no warning is logged.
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
        // Only a missing key, returned as null, falls back to the default.
        return null == str ? defaultValue : str;
    }

    public void SetList(string key, IList list)
    {
        _SetRaw(key, GCryptPlayerPrefs.List2Text(list));
    }

    // 문자열 리스트, 키가 없으면 null
    public IList GetList(string key)
    {
        string str = _GetRaw(key);
        if (null == str)
            return null;

        try
        {
            // A FormatException from bad data is logged and turned into null, the same result a
            // missing key gives.
            return GCryptPlayerPrefs.Text2List(str);
        }
        catch (FormatException e)
        {
            Debug.LogWarning(string.Format("VELROBEXCloudServiceManager.GetList({0}) bad data: {1}", key, e.Message));
            return null;
        }
    }

    public void SetDictionary(string key, IDictionary dic)
    {
        _SetRaw(key, GCryptPlayerPrefs.Dic2Text(dic));
    }

    // Dictionary<string, object> (값은 문자열), 키가 없으면 null
    public IDictionary GetDictionary(string key)
    {
        string str = _GetRaw(key);
        if (null == str)
            return null;

        try
        {
            return GCryptPlayerPrefs.Text2Dic(str);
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
        // A failed initialise leaves the flag false, so a later Init tries again.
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
            // The changed keys are not passed on, so subscribers must re-read the values they care
            // about.
            m_callbackChanged.Invoke(_reason);
        }
    }

    // 서비스가 꺼져 있으면 읽지도 쓰지도 않는다
    void _SetRaw(string key, string value)
    {
        // Writes made while the service is disabled are dropped with a warning, not queued.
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
}
