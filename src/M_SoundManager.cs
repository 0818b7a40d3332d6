using UnityEngine;

/// <summary>
/// Holds the game's music and sound-effect sources on the persistent Manager object.
/// </summary>
public class M_SoundManager : MonoBehaviour
{
    static M_SoundManager instance = null;

    public static M_SoundManager Instance
    {
        get
        {
            return instance;
        }
        set
        {

        }
    }

    public AudioSource bgm;

    public AudioSource click;
    public AudioSource close;
    public AudioSource packSelect;
    public AudioSource lockBlock;
    public AudioSource pipeRotate;
    public AudioSource hint;
    public AudioSource warning;
    public AudioSource clockSound;
    public AudioSource showTimerFirst;
    public AudioSource timerMove;
    public AudioSource addBonus;
    public AudioSource clear;
    public AudioSource gameClearSound;
    public AudioSource gameOverSound;
    public AudioSource afterReward;
    public AudioSource gainReady;
    public AudioSource itemGain;
    public AudioSource gainWow;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// M_DataManager sits before this component on the Manager object, so its Start has loaded
    /// the saved mute flags by now.
    /// </summary>
    void Start()
    {
        MuteControl(true, M_DataManager.Instance.dbUser.isBGMMute);
        MuteControl(false, M_DataManager.Instance.dbUser.isEffectMute);
        bgm.Play();
    }

    /// <summary>
    /// True mutes or unmutes the music; false does so for every sound effect.
    /// </summary>
    public void MuteControl(bool isBgm, bool isMute)
    {
        if (isBgm)
        {
            bgm.mute = isMute;
        }
        else
        {
            AudioSource[] effects = { click, close, packSelect, lockBlock, pipeRotate, hint, warning, clockSound, showTimerFirst, timerMove, addBonus, clear, gameClearSound, gameOverSound, afterReward, gainReady, itemGain, gainWow };
            foreach (AudioSource effect in effects)
            {
                effect.mute = isMute;
            }
        }
    }
}
