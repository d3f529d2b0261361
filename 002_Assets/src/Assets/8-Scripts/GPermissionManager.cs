/*
 * Sends permission requests from Unity to the static Java class named in SDK_JAVA_CLASS. Each
 * public method joins the permission names into one bracketed, comma-separated string. It passes
 * that string to a native static method through callSdkApi or callSdkApiT. ShowDialog and
 * RequestPermissions first store the caller's delegate in the single m_callback field.
 * OnRequestPermissionCB later hands a result string to whichever delegate was stored last. On any
 * platform other than Android the native calls are skipped, so the bool-returning methods return
 * false.
 */
using UnityEngine;
using VoxelBusters.DesignPatterns;

public class GPermissionManager : GSingletonMono<GPermissionManager>
{
    /// <summary>
    /// Receives the result string passed to OnRequestPermissionCB. The parameter is named error,
    /// but the whole string is forwarded unchanged.
    /// </summary>
    public delegate void func(string error);

    public const string ACCESS_COARSE_LOCATION = "android.permission.ACCESS_COARSE_LOCATION";
    public const string ACCESS_FINE_LOCATION = "android.permission.ACCESS_FINE_LOCATION";
    public const string ADD_VOICEMAIL = "android.permission.ADD_VOICEMAIL";
    public const string BODY_SENSORS = "android.permission.BODY_SENSORS";
    public const string CALL_PHONE = "android.permission.CALL_PHONE";
    public const string CAMERA = "android.permission.CAMERA";
    public const string GET_ACCOUNTS = "android.permission.GET_ACCOUNTS";
    public const string PROCESS_OUTGOING_CALLS = "android.permission.PROCESS_OUTGOING_CALLS";
    public const string READ_CALENDAR = "android.permission.READ_CALENDAR";
    public const string READ_CALL_LOG = "android.permission.READ_CALL_LOG";
    public const string READ_CONTACTS = "android.permission.READ_CONTACTS";
    public const string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
    public const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
    public const string READ_SMS = "android.permission.READ_SMS";
    public const string RECEIVE_MMS = "android.permission.RECEIVE_MMS";
    public const string RECEIVE_SMS = "android.permission.RECEIVE_SMS";
    public const string RECEIVE_WAP_PUSH = "android.permission.RECEIVE_WAP_PUSH";
    public const string RECORD_AUDIO = "android.permission.RECORD_AUDIO";
    public const string SEND_SMS = "android.permission.SEND_SMS";
    public const string USE_SIP = "android.permission.USE_SIP";
    public const string WRITE_CALENDAR = "android.permission.WRITE_CALENDAR";
    public const string WRITE_CALL_LOG = "android.permission.WRITE_CALL_LOG";
    public const string WRITE_CONTACTS = "android.permission.WRITE_CONTACTS";
    public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

    /// <summary>
    /// Holds one callback only, so a second ShowDialog or RequestPermissions call replaces the
    /// first before its result arrives.
    /// </summary>
    func m_callback = null;

    public bool ShowDialog(string[] permission, func callbcak)
    {
        m_callback = callbcak;

        // For {"a", "b"} this builds "[a,b]". Names are not quoted, an empty array gives "[]", and
        // a null array throws at permission.Length. RequestPermissions and HasPermission build the
        // string the same way.
        string sPermission = "[";

        for (int index = 0; index < permission.Length; ++index)
        {
            if (0 < index)
            {
                sPermission += ",";
            }
            sPermission += permission[index];
        }
        sPermission += "]";

        // Returns false off Android, even though the callback has already been stored.
        return callSdkApiT<bool>("ShowDialog", sPermission);
    }

    public void RequestPermissions(string[] permission, func callbcak)
    {
        m_callback = callbcak;

        string sPermission = "[";

        for (int index = 0; index < permission.Length; ++index)
        {
            if (0 < index)
            {
                sPermission += ",";
            }
            sPermission += permission[index];
        }
        sPermission += "]";

        // Returns nothing; the outcome can only come back through OnRequestPermissionCB.
        callSdkApi("RequestPermissions", sPermission);
    }

    /// <summary>
    /// Leaves m_callback untouched, so a pending request keeps its callback.
    /// </summary>
    public bool HasPermission(string[] permission)
    {
        string sPermission = "[";

        for (int index = 0; index < permission.Length; ++index)
        {
            if (0 < index)
            {
                sPermission += ",";
            }
            sPermission += permission[index];
        }
        sPermission += "]";

        // Calls the native method HasPermissions, in the plural, which differs from this method's
        // name.
        return callSdkApiT<bool>("HasPermissions", sPermission);
    }

    /// <summary>
    /// Does nothing if no callback has been stored yet.
    /// </summary>
    void OnRequestPermissionCB(string result)
    {
        if (null != m_callback)
        {
            m_callback.Invoke(result);
        }
    }

    const string SDK_JAVA_CLASS = "com.taltevik.unitysdk.PermissionManager";

    /// <summary>
    /// Returns at once off Android. On Android, a new AndroidJavaClass is created for each call and
    /// disposed by the using block.
    /// </summary>
    static void callSdkApi(string apiName, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            cls.CallStatic(apiName, args);
        }
    }

    /// <summary>
    /// Works like callSdkApi but reads the native return value as T. Off Android it returns
    /// default(T), which is false for bool.
    /// </summary>
    static T callSdkApiT<T>(string apiName, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return default(T);
        }

        using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return cls.CallStatic<T>(apiName, args);
        }
    }
}
