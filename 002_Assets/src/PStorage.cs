/*
 * Coordinates saving and loading of game data across a fixed set of manager singletons, both to
 * local encrypted prefs and through a cloud sync service. Local saves run every physics step: each
 * manager's Save(false) is called and, if any reports work, the prefs are flushed. Cloud loads and
 * saves both end in a Synchronise request whose outcome arrives asynchronously in
 * OnDidSynchroniseCB, which Awake registers. The m_IsReload flag and the component's enabled state
 * carry the pending-load status between LoadCloud and that response.
 */
using System;

using UnityEngine;

using GBVR;

public class PStorage: GSingletonMono< PStorage >
{
    /// <summary>
    /// Caller's completion handler, stored by LoadCloud or SaveCloud and invoked with the sync
    /// result in OnDidSynchroniseCB.
    /// </summary>
    private Action<bool> m_callbackCloud;


    /// <summary>
    /// True from a LoadCloud request until its sync response arrives; only then does a successful
    /// sync trigger _LoadCloud.
    /// </summary>
    private bool m_IsReload;
    public bool enableCloud
    {
        get 
        {
            bool enableCloud = true;    // true 가 아니면 rel 버젼에서 로그인 이 안됨

            // Compares the local true against the authentication state, so cloud access is allowed
            // only while the player is authenticated.
            return enableCloud == GSingletonMono<VELROBEXGameServicesManager>.Inst.authenticated;
        }

    }

    void FixedUpdate()
    {
        // Unity does not call FixedUpdate on a disabled component, so while LoadCloud has disabled
        // this one, no local save can run during the cloud load.
        if (Save())
        {
            GCryptPlayerPrefs.Save();
            Debug.Log("Save");
        }        
    }

    public override void Awake()
    {
        // Hooks the cloud manager's callbacks here; cloud responses only reach this class once
        // Awake has run.
        base.Awake();

        GSingletonMono< VELROBEXCloudServiceManager >.Inst.callbackSynchronise = OnDidSynchroniseCB;
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.callbackChanged = OnKeyValueStoreChangedCB;
    }

    public void Load()
    {
        GSingletonMono<PUserManager>.Inst.Load( false );
        GSingletonMono<PWorldMapManager>.Inst.Load( false );
        GSingletonMono<PBattleZoneManager>.Inst.Load( false );
        GSingletonMono<PItemManager>.Inst.Load( false );
        GSingletonMono<PLabManager>.Inst.Load( false );
        GSingletonMono< PQuestManager >.Inst.Load( false );
        GSingletonMono< PShopManager >.Inst.Load( false );
        GSingletonMono< PMailBoxManager >.Inst.Load(false);
        GSingletonMono< PTutorialManager >.Inst.Load( false );
        GSingletonMono< PGameEventManager >.Inst.Load( false );
    }

    public bool Save()
    {
        bool isProcess = false;

        // Each manager gets its own if, so every Save(false) is called and none is skipped once an
        // earlier one returns true.
        if ( GSingletonMono<PUserManager>.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono<PWorldMapManager>.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono<PBattleZoneManager>.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono<PItemManager>.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono<PLabManager>.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono< PQuestManager >.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono< PShopManager >.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono< PMailBoxManager >.Inst.Save( false ) ) isProcess = true;
        if ( GSingletonMono< PTutorialManager >.Inst.Save( false ) ) isProcess = true;
        
        return isProcess;
    }

    public bool LoadCloud(Action<bool> callbackCloud)
    {
        // 연결되지 않은 계정

        if ( !enableCloud )
        {
            // Not authenticated: no request is made and the callback is not stored.
            return false;
        }

        // 로딩중
        if (m_IsReload)
        {
            // A load is already pending, so no new request is sent and the earlier callback
            // remains the one that will be invoked.
            return true;
        }
        // 다시 불러오기

        GSingletonMono< VELROBEXCloudServiceManager >.Inst.Init();

        // 서비스 사용
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.isEnabledCloudService = true;

        m_callbackCloud = callbackCloud;
        
        // Pauses the FixedUpdate saves until OnDidSynchroniseCB re-enables the component.
        enabled = false;
        m_IsReload = true;

        // 클라우드 불러오기 요청
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.Synchronise();

        return true;
    }

    // 클라우드에 저장.
    public bool SaveCloud( Action<bool> callbackCloud )
    {
        if ( !enableCloud )
        {
            return false;
        }

        GSingletonMono< VELROBEXCloudServiceManager >.Inst.Init();
        
        // 서비스 사용
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.isEnabledCloudService = true;

        m_callbackCloud = callbackCloud;

        // 전체 업데이트
        GSingletonMono<PUserManager>.Inst.Save( true );
        GSingletonMono<PWorldMapManager>.Inst.Save( true );
        GSingletonMono<PBattleZoneManager>.Inst.Save( true );
        GSingletonMono<PItemManager>.Inst.Save( true );
        GSingletonMono<PLabManager>.Inst.Save( true );
        GSingletonMono<PQuestManager>.Inst.Save( true );
        GSingletonMono<PShopManager>.Inst.Save( true );
        GSingletonMono<PMailBoxManager>.Inst.Save( true );
        GSingletonMono<PTutorialManager>.Inst.Save( true );

        // 클라우드 저장 요청
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.Synchronise();

        return true;
    }

    // 클라우드 불러오기 완료
    void _LoadCloud()
    {
        // 불러오기
        GSingletonMono<PUserManager>.Inst.Load( true );
        GSingletonMono<PWorldMapManager>.Inst.Load( true );
        GSingletonMono<PBattleZoneManager>.Inst.Load( true );
        GSingletonMono<PItemManager>.Inst.Load( true );
        GSingletonMono<PLabManager>.Inst.Load( true );
        GSingletonMono<PQuestManager>.Inst.Load( true );
        GSingletonMono<PShopManager>.Inst.Load( true );
        GSingletonMono<PMailBoxManager>.Inst.Load( true );
        GSingletonMono<PTutorialManager>.Inst.Load( true );

    }

    // 클라우드 동기화 응답 함수.
    public void OnDidSynchroniseCB( bool success )
    {
        Debug.Log( "OnDidSynchroniseCB success=" + success );
        // Resumes FixedUpdate saves whether or not the sync succeeded.
        enabled = true;

        if ( success )
        {
            // Data is reloaded only for a successful sync that a LoadCloud started; a SaveCloud
            // response skips this.
            if (m_IsReload)
            {
                _LoadCloud();
            }
        }
        // Cleared on failure too, so a later LoadCloud can send a fresh request.
        m_IsReload = false;

        // 콜백
        if (m_callbackCloud != null)
        {
            m_callbackCloud(success);
        }

        // 서비스 종료
        GSingletonMono< VELROBEXCloudServiceManager >.Inst.isEnabledCloudService = false;
    }

    // Cloud data 가 바뀜에 따른 변경통보. 별도 구현 필요
    public void OnKeyValueStoreChangedCB( VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason _reason )
    {
        Debug.Log( "OnKeyValueStoreChangedCB _reason=" + _reason );

        // Every reason is only logged; no case changes any state.
        switch ( _reason )
        {
        case VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason.SERVER:
            break;

        case VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason.INITIAL_SYNC:
            break;

        case VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason.QUOTA_VIOLATION:
            break;

        case VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason.STORE_ACCOUNT_CHANGE:
            break;
        }
    }
}
