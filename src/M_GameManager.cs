/*
 * Keeps one persistent manager across scenes that holds shared settings and flags (edit step,
 * pause, stage and pack indices, ad counters) and carries out scene changes requested through
 * M_EventManager. On CHANGE_SCENE it calls RemoveAllExceptEvent, keeping
 * INIT_EVENT_LISTENER_IN_MANAGER, and loads the scene asynchronously. When loading ends it posts
 * that event, whose handler registers the CHANGE_SCENE listener again.
 */
using System.Collections;
using System.Collections.Generic;
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.SceneManagement;

public class M_GameManager : MonoBehaviour, IEventListener
{
    private static M_GameManager instance = null;

    /// <summary>
    /// The setter discards assignments, so only Awake can set the instance.
    /// </summary>
    public static M_GameManager Instance
    {
        get
        {
            return instance;
        }
        set { }
    }

    private StateManager M_gameManager;
    private State S_gameManager_Stage;
    private State S_gameManager_Title;
    private State S_gameManager_Store;

    public bool isEditVer;

    public int nowBuyPack;

    public bool isTitle = true;
    public bool isClear;

    public bool isPlayingBgm;

    public EnumList.EditStep editStep;
    public bool isPause;
    
    public int allStageCount;
    public int nowStageIndex;
    public int allPackCount;
    public int nowPackIndex;
    public int nowTitleIndex;

    public int interstitialAdCount;
    public int severInterstitialAdCount;

    public bool isBackChange;
    public int backChangeIndex;

    public bool isSeenTitle;

    #region AwakeControl

    /// <summary>
    /// The first instance survives scene loads. Any later copy destroys its GameObject immediately
    /// and never reaches AfterAwake.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            AfterAwake();
        }
        else
        {
            DestroyImmediate(this.gameObject);
            DestroyImmediate(this);
        }
    }

    void AfterAwake()
    {
        // Runs once, from the surviving instance only.
        Input.simulateMouseWithTouches = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
    }
    
    #endregion

    void InitEventListener()
    {
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.CHANGE_SCENE, OnEvent);
    }

    void Start()
    {
        // This registration is the one RemoveAllExceptEvent keeps, so after each scene load it can
        // restore the CHANGE_SCENE listener through InitEventListener.
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER, OnEvent);
        InitEventListener();
    }

    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER:
                OnInitEventListenerInManager();
                break;
            
            case EventList.EVENT_TYPE.CHANGE_SCENE:
                // The param is unboxed to int, so senders must pass an int. The edit UI passes 1
                // or a ScenceIndex cast to int.
                OnChangeScene((int)param);
                break;
        }
    }

    void OnInitEventListenerInManager()
    {
        InitEventListener();
    }

    public void OnInitGame()
    {
    }

    public void OnChangeScene(int sceneNum)
    {
        M_EventManager.Instance.RemoveAllExceptEvent(EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER);
        StartCoroutine(SceneLoading(sceneNum));
    }

    public IEnumerator SceneLoading(int sceneNum)
    {
        var async = SceneManager.LoadSceneAsync(sceneNum);
        // Polls once per frame until the async load reports done, then posts the init event so
        // listeners register again.
        while (async.isDone == false)
        {
            yield return null;
        }
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER, this);
    }
}
