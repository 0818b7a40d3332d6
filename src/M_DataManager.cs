/*
 * Keeps the player's settings, counters and per-pack and per-stage records in ObscuredPrefs keys,
 * and mirrors the settings and counters in the serializable DBUser object. Start registers for
 * update events, marks packs 1 to 5 as owned, and then calls OnUserLoad. OnUserLoad loads the
 * stored values, first writing defaults when no visitCount key exists. LoadData then works out
 * whether the player started on the current version and runs a one-time tier rewrite for older
 * players. Event handlers change a DBUser field and write its key, while record methods read and
 * write keys directly and map missing keys to sentinels such as -1 or 0.
 */
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;
using System.Collections.Generic;
using UnityEngine;
using System;

public class M_DataManager : MonoBehaviour, IEventListener
{
    /// <summary>
    /// Set by the first Awake to run; every later copy removes itself and leaves this value
    /// untouched.
    /// </summary>
    static M_DataManager instance = null;
    
    [SerializeField]
    public DBUser dbUser = new DBUser();

    [Serializable]
    public class DBUser
    {
        public int visitCount;
        public bool isBGMMute;
        public bool isEffectMute;
        public bool isBuyNoAds;
        /// <summary>
        /// Only its Length is used: IsShowComingSoon and GetBestPackStageString treat packs 1 to
        /// Length - 1 as the pack range.
        /// </summary>
        public PackInfo[] packInfo;
        public int remainHint;
        /// <summary>
        /// Changed only in memory; no key for it is read or written, so its count is not kept
        /// between runs.
        /// </summary>
        public int intersAdsCount;
        public int startVer; //버젼
        /// <summary>
        /// Filled by GetNowVer during LoadData and read right after by PreUserTierControl.
        /// </summary>
        public bool isNewUser; //첫플렉 유저 구분
    }
    public static M_DataManager Instance
    {
        // Assignments through the setter are ignored, so the field can only be set in Awake.
        get
        {
            return instance;
        }
        set
        {

        }
    }


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            AfterAwake();
        }
        else
        {
            // Removes only this duplicate component, not its GameObject, and skips AfterAwake.
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Called only on the fresh-install path of OnUserLoad, just before LoadData, so LoadData reads
    /// back exactly these defaults; intersAdsCount is reset in memory only, and startVer is left
    /// for GetNowVer.
    /// </summary>
    public void InitData()
    {
        dbUser.isBGMMute = false;
        dbUser.isEffectMute = false;
        dbUser.isBuyNoAds = false;
        dbUser.visitCount = 0;
        dbUser.remainHint = 0;
        dbUser.intersAdsCount = 0;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isBGMMute", dbUser.isBGMMute);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isEffectMute", dbUser.isEffectMute);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isBuyNoAds", dbUser.isBuyNoAds);       
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("visitCount", dbUser.visitCount);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("remainHint", dbUser.remainHint);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain1", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain2", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain3", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain4", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain5", true);
    }

    public void LoadData()
    {
        dbUser.isBGMMute = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isBGMMute");
        dbUser.isEffectMute = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isEffectMute");       
        dbUser.isBuyNoAds = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isBuyNoAds");
        dbUser.visitCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("visitCount");
        dbUser.remainHint = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("remainHint");

        // Must run before PreUserTierControl, whose branch depends on this flag; on first run it
        // also writes the startVer key.
        dbUser.isNewUser = GetNowVer();
        PreUserTierControl();
    }

    /// <summary>
    /// Runs its body once per install: after the preUserTierControl key is written, later calls do
    /// nothing. For a player who started on an older version, it caps pack 1's best stage at 30 and
    /// then gives tier 1 to every cleared stage of each pack whose packGain key exists. For
    /// example, pack 2 with best stage 4 gets tier1 entries for stages 1 to 4, but only where no
    /// higher tier is already stored.
    /// </summary>
    private void PreUserTierControl()
    {       

        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("preUserTierControl"))
        {
            if(dbUser.isNewUser)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("preUserTierControl", true);
            }            
            else
            {
                //1pack의  30개까지만 세팅하는 코드
                if(GetBestStage(1) >= 30)
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("bestStage1", 30);
                }
                for(int i=1; i<VarList.allPackCount + 1; i++)
                {
                    // Any existing key counts, including one stored as false (GetPackGain returns
                    // 0).
                    if(GetPackGain(i) != -1) //팩이 있으면
                    {
                        int tmpBestStageVal = GetBestStage(i);
                        // Stages run from 1 to the best stage inclusive; a pack with no bestStage
                        // key reads 0 and gets no tiers.
                        for (int j = 1; j < tmpBestStageVal + 1; j++)
                        {
                            SetTier(new KeyValuePair<int, int>(i, j), 1);
                        }
                    }
                }

                // Written only after the loop has finished, so the rewrite is not repeated on the
                // next load.
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("preUserTierControl", true);

            }

        }        
    }
    private void AfterAwake()
    {

    }

    void InitEventListener()
    {        
        // Each event listed here must also have a case in OnEvent, or it is received and ignored.
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_IS_BGM_MUTE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_IS_EFFECT_MUTE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_DB_VISIT_COUNT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_DB_INTERS_ADS_COUNT, OnEvent);
    }

    // Use this for initialization
    void Start()
    {     
        // Kept apart from InitEventListener so that other code can post this event to have the six
        // update listeners registered again.
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER, OnEvent);

        InitEventListener();

        // Runs on every start, before OnUserLoad, so GetPackGain returns 1 for packs 1 to 5
        // whatever was stored before, and PreUserTierControl sees these packs as present.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain1", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain2", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain3", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain4", true);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain5", true);

        OnUserLoad();
    }

    /// <summary>
    /// Each param is unboxed to the type its handler needs: bool for the mute and no-ads events,
    /// int for the hint event. A null or wrongly typed param throws; event types without a case are
    /// ignored.
    /// </summary>
    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EventList.EVENT_TYPE.INIT_EVENT_LISTENER_IN_MANAGER:
                OnInitEventListenerInManager();
                break;
            case EventList.EVENT_TYPE.UPDATE_IS_BGM_MUTE:
                OnUpdateIsBGMMute((bool)param);
                break;
            case EventList.EVENT_TYPE.UPDATE_IS_EFFECT_MUTE:
                OnUpdateIsEffectMute((bool)param);
                break;
            case EventList.EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS:
                OnUpdateDbIsBuyNoAds((bool)param);
                break;
            case EventList.EVENT_TYPE.UPDATE_DB_VISIT_COUNT:
                OnUpdateDbVisitCount();
                break;
            case EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT:
                OnUpdateDbHintCount((int)param);
                break;
            case EventList.EVENT_TYPE.UPDATE_DB_INTERS_ADS_COUNT:
                OnUpdateDbIntersAdsCount();
                break;
        }
    }

    void OnInitEventListenerInManager()
    {
        InitEventListener();
    }
    void OnUpdateDbIntersAdsCount()
    {
        // Not written to prefs, unlike the other counters.
        dbUser.intersAdsCount++;
    }

    void OnUpdateIsBGMMute(bool isMute)
    {
        // Passes true for background music; the effect handler passes false to the same call.
        M_SoundManager.Instance.MuteControl(true, isMute);        
        dbUser.isBGMMute = isMute;        
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isBGMMute", dbUser.isBGMMute);
    }

    void OnUpdateIsEffectMute(bool isMute)
    {
        M_SoundManager.Instance.MuteControl(false, isMute);
        dbUser.isEffectMute = isMute;        
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isEffectMute", dbUser.isEffectMute);
    }

    void OnUpdateDbIsBuyNoAds(bool param)
    {
        dbUser.isBuyNoAds = param;
        
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isBuyNoAds", dbUser.isBuyNoAds);
        
    }

    void OnUpdateDbVisitCount()
    {
        // Incremented in memory first and then stored, so the key always matches the field after
        // this call.
        dbUser.visitCount++;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("visitCount", dbUser.visitCount);
    }

    void OnUpdateDbHintCount(int param)
    {
        // Adds a delta rather than setting a total, so a negative param spends hints: 3 remaining
        // plus -1 stores 2. The new total is then posted as UPDATE_DB_HINT_COUNT_APPLY.
        dbUser.remainHint += param;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("remainHint", dbUser.remainHint);

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT_APPLY, this, dbUser.remainHint);
    }

    /// <summary>
    /// Stores under "tier{pack}_{stage}" only when there is no entry yet or the new tier is higher,
    /// and returns whether it wrote. If tier1_5 holds 2, a value of 3 is written and returns true,
    /// while a value of 2 returns false.
    /// </summary>
    public bool SetTier(KeyValuePair<int, int> param, int tmpValue)
    {
        int tmpInt = GetTier(param);
        if(tmpInt == -1)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("tier" + param.Key +"_" + param.Value, tmpValue);
            return true;
        }
        else
        {
            // tmpInt로 가져온 등급이  tmpValue 보다 낮으면 새로운 값이 좋기 때문에 변경 
            if(tmpInt < tmpValue)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("tier" + param.Key + "_" + param.Value, tmpValue);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public int GetTier(KeyValuePair<int, int> param)
    {
       // A missing key reads as -1, so a tier stored as -1 can't be told apart from no tier.
       if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("tier" + param.Key + "_" + param.Value))
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tier" + param.Key + "_" + param.Value);
        }
       else
        {
            return -1;
        }
    }

    /// <summary>
    /// Keeps the lowest move count instead of the highest. If 12 is stored, 10 is written and
    /// returns true, while 15 returns false; the first record is always written.
    /// </summary>
    public bool SetBestMove(KeyValuePair<int, int> param, int tmpValue)
    {
        int tmpInt = GetBestMove(param);
        if (tmpInt == -1)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("bestMove" + param.Key + "_" + param.Value, tmpValue);
            return true;
        }
        else
        {
            if (tmpInt > tmpValue)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("bestMove" + param.Key + "_" + param.Value, tmpValue);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public int GetBestMove(KeyValuePair<int, int> param)
    {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("bestMove" + param.Key + "_" + param.Value))
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("bestMove" + param.Key + "_" + param.Value);
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// A missing record reads as 0, so loops over stages 1 to the best stage do nothing for an
    /// unplayed pack.
    /// </summary>
    public int GetBestStage(int tmpPackIndex)
    {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("bestStage" + tmpPackIndex))
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("bestStage" + tmpPackIndex);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Only raises the stored best stage; a lower or equal index leaves it unchanged.
    /// </summary>
    public void SetBestStage(int tmpPackIndex, int tmpStageIndex)
    {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("bestStage" + tmpPackIndex))
        {
            if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("bestStage" + tmpPackIndex) < tmpStageIndex)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("bestStage" + tmpPackIndex, tmpStageIndex);
            }

        }
        else
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("bestStage" + tmpPackIndex, tmpStageIndex);
        }
    }

    public int GetPackGain(int param)
    {
        //0 있으나 false , 1 있고 true, -1 보유X
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("packGain" + param))
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("packGain" + param))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return -1;
        }
    }

    public bool GetStartFirst(int tmpPack, int tmpStage)
    {
        // Has a side effect: the first call for a pack and stage writes the key and returns true,
        // and every later call returns false.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("startFirst" + tmpPack + "_" + tmpStage))
        {
            return false;
        }
        else
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("startFirst" + tmpPack + "_" + tmpStage, true);
            return true;
        }
    }

    //모든 팩 다 보유하면 true, 
    public bool IsShowComingSoon()
    {
        // Checks packs 1 to Length - 1 and returns false at the first pack with no packGain key; a
        // key stored as false still counts. With Length 6 it checks packs 1 to 5, and with Length
        // 1 or less the loop is skipped and the result is true.
        for(int i=0; i<instance.dbUser.packInfo.Length - 1; i++)
        {
            if(GetPackGain(i + 1) == -1)
            {
                return false;
            }
        }

        return true;
    }

    public string GetPackStageString()
    {
        return M_GameManager.Instance.nowPackIndex + "_STAGE_" + M_GameManager.Instance.nowStageIndex;
    }

    public bool GetIsFirst()
    {
        // Only the key's presence matters, not its stored value; the result stays true until
        // SetIsFirst writes the key.
        if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("isFirst"))
        {
            return false;
        }
        return true;        
    }

    public void SetIsFirst()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("isFirst", false);
    }

    public string GetBestPackStageString()
    {
        int tmpPack = 1;
        int tmpStage = 1;
        
        // Scans downward from pack Length - 1 and takes the highest pack whose key exists, falling
        // back to pack 1. With Length 6 and packs 1 to 5 owned it picks pack 5, and a best stage
        // of 7 gives "5_STAGE_7"; with no record the stage reads 0.
        for (int i = instance.dbUser.packInfo.Length - 2; i >= 0; i--)
        {
            if(GetPackGain(i + 1) != -1)
            {
                tmpPack = i + 1;
                break;
            }
        }

        tmpStage = GetBestStage(tmpPack);

        return tmpPack + "_STAGE_" + tmpStage;
    }

    public void SetPackGain(int param, bool tmpBool = true)
    {
        //기존값이 true이면 
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("packGain" + param))
        {
            // A pack stored as true can't be turned off: a false request rewrites true. In every
            // other case tmpBool is written as given.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("packGain" + param))
            {
                //delete 요청이 있으면?
                if (tmpBool == false)
                {
                    //지우지 마라.
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain" + param, true);
                }
                else
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain" + param, tmpBool);
                }
            }
            else
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain" + param, tmpBool);
            }
        }
        else
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("packGain" + param, tmpBool);
        }
    }
    

    public bool GetNowVer()
    {
        // Returns true when no startVer key exists (the current version is then stored) or when
        // the stored start version is at least VarList.nowVer, and false otherwise. For example, a
        // stored 3 against a current 5 returns false. Either way, dbUser.startVer is set from the
        // stored key.
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("startVer"))
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("startVer", VarList.nowVer);
            dbUser.startVer = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("startVer");

            //처음 접속함
            return true;
        }
        else
        {
            dbUser.startVer = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("startVer");
            //이전에 접속
            if(dbUser.startVer < VarList.nowVer)
            {
                //구 버젼임
                return false;
            }
            else
            {
                //신 버젼임
                return true;
            }
        }        
    }

    void OnUserLoad()
    {
        // A missing visitCount key is read as a fresh install: every field but the pack list is
        // reset and defaults are written before loading.
        if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("visitCount"))
        {
            LoadData();
        }
        else
        {
            // A new DBUser gives fields their type defaults; the pack list set on the component
            // is carried over, so packInfo is not lost on this path.
            PackInfo[] tmpPackInfo = dbUser.packInfo;
            dbUser = new DBUser();
            dbUser.packInfo = tmpPackInfo;

            InitData();
            LoadData();
        }
    }

    //DB 초기화
    public void SetFomat()
    {
        // Removes every ObscuredPrefs key, including the tier-rewrite flag and the pack flags, so
        // the next OnUserLoad finds no visitCount and takes the fresh-install path.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
    }
}
