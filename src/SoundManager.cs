/*
 * Plays looping background music and one-shot sound effects on AudioSource objects created at
 * runtime. Clips are loaded from Resources under "Sound/" by name. Awake sets the static instance,
 * builds two child parents and subscribes to SaveManager._inst's settings event, so
 * SaveManager._inst must already exist by then. Only one music track is held at a time:
 * CreateMusic destroys the previous one before making another. Each volume is either 1 or 0, taken
 * from the saved music or sound flag.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager _inst;

    public Transform MusicParent;//存放背景音乐的父物体
    public Transform SoundParent;//存放音效的父物体

    private AudioSource BGMusic;//当前背景音乐

    private void Awake()
    {
        // Each Awake overwrites the static reference, so other code reaches whichever instance
        // awoke last.
        _inst = this;
        MusicParent = new GameObject("MusicParent").transform;
        MusicParent.SetParent(this.transform);
        MusicParent.transform.localPosition = Vector3.zero;
        SoundParent = new GameObject("SoundParent").transform;
        SoundParent.SetParent(this.transform);
        SoundParent.transform.localPosition = Vector3.zero;

        //声音设置更改事件
        SaveManager._inst.soundSetChange += SoundSetChange;
    }

    //当激励视频广告播放时，关闭背景音乐
    public void RewardedVideoOpen()
    {
        // The track is both silenced and paused; RewardedVideoClose does not resume this source
        // but replaces it through CreateMusic.
        BGMusic.volume = 0;
        BGMusic.Pause();
    }
    public void RewardedVideoClose()
    {
        // Always starts track A again from the beginning, whichever track was playing before the
        // video.
        CreateMusic(MusicType.背景音乐A);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    //焦点检测
    void OnApplicationPause(bool isPaused)
    {
        Debug.Log("焦点检测：" + isPaused);
    }
    //声音设置更改
    void SoundSetChange()
    {
        // Only the current music track follows a setting change; sound effects already playing
        // keep the volume they were created with.
        BGMusic.volume = SaveManager._inst.Setting_Music ? 1 : 0;
    }

    /// <summary>
    /// 创建音乐
    /// </summary>
    public void CreateMusic(MusicType musicType)
    {
        //如果已有音乐就销毁
        if (BGMusic != null)
        {
            // Destroying the GameObject also removes its AudioSource, so the old track stops
            // before the new one is made.
            Destroy(BGMusic.gameObject);
        }

        string name = string.Empty;

        switch (musicType)
        {
            case MusicType.背景音乐A:
                name = "fud";
                break;
            case MusicType.背景音乐B:
                name = "yam";
                break;
            default:
                break;
        }


        AudioSource music = new GameObject(name).AddComponent<AudioSource>();
        music.transform.SetParent(MusicParent);
        music.transform.localPosition = Vector3.zero;

        // Resources.Load returns null when nothing matches the path, and the source then plays
        // nothing.
        music.clip = Resources.Load<AudioClip>("Sound/" + name);
        music.loop = true;

        music.volume = SaveManager._inst.Setting_Music ? 1 : 0;//判断是否开启静音
        music.Play();
        BGMusic = music;//把当前背景音乐赋值
    }

    /// <summary>
    /// 创建音效
    /// </summary>
    public void CreateSound(SoundType soundType)
    {
        string name = string.Empty;

        switch (soundType)
        {
            // Types A and B play the same clip.
            case SoundType.按钮点击A:
                name = "dianj";
                break;
            case SoundType.按钮点击B:
                name = "dianj";
                break;
            case SoundType.界面展开:
                name = "ui_appear";
                break;
            case SoundType.获取金币:
                name = "gold";
                break;
            case SoundType.商店升级:
                name = "level up";
                break;

            default:
                break;
        }

        // Each one-shot object is destroyed once its clip has played.
        AudioSource sound = new GameObject(name).AddComponent<AudioSource>();
        sound.transform.SetParent(SoundParent);
        sound.transform.localPosition = Vector3.zero;

        sound.clip = Resources.Load<AudioClip>("Sound/" + name);
        sound.loop = false;

        sound.volume = SaveManager._inst.Setting_Sound ? 1 : 0;//判断是否开启静音
        sound.Play();
        // The object lives for the clip's length in seconds, so a 2 s clip is removed after 2 s;
        // with no clip loaded the delay is 0 and it is destroyed at once.
        Destroy(sound.gameObject, sound.clip != null ? sound.clip.length : 0);
    }
}
