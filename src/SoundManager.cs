/*
 * Central audio player for the scene: Init adds four AudioSources (one-shot effects, looping
 * effect, main BGM and a secondary "ETC" BGM) and indexes clips found under the Resources folders
 * "Sound/BGM" and "Sound/EFT" by SoundClip name. Play calls resolve a SoundClip or string id
 * through that index down to an AudioClip overload. Each BGM source's volume is the product of a
 * user volume and a system volume, and fades and switches work by moving the system volumes with
 * DOTween tweens or a coroutine. Helpers also cover saving volumes to PlayerPrefs, a shuffled
 * main-BGM playlist, a rising note sequence and an end-of-playback callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public sealed class SoundManager : UnitySingleton<SoundManager>
{
    /// <summary>
    /// Stored clamped to 0..1. The property also writes it to AudioListener.volume, which scales
    /// every source, including all four created in Init.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]   // 전체 사운드... 마스터 볼륨
    private float volumeAudio = 1f;      // 전체 사운드... 마스터 볼륨
    public float VolumeAudio
    {
        get { return volumeAudio; }
        set
        {
            volumeAudio = Mathf.Clamp(value, 0f, 1f);
            AudioListener.volume = volumeAudio;
        }
    }

    /// <summary>
    /// One user volume shared by both effect sources; the setter writes it straight to them, so
    /// Init must have created them first.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]   // 유저 인터페이스 이펙트
    private float userVolumeETF = 1f;    // 유저 인터페이스 이펙트
    public float UserVolumeETF
    {
        get { return userVolumeETF; }
        set
        {
            userVolumeETF = Mathf.Clamp(value, 0f, 1f);

            audioSourceEFT.volume = userVolumeETF;
            audioSourceEFTLoop.volume = userVolumeETF;
        }
    }

    [SerializeField]
    [Range(0f, 1f)]   // 배경 음악
    private float userVolumeBGM = 1f;    // 배경 음악
    public float UserVolumeBGM
    {
        get { return userVolumeBGM; }
        set
        {
            userVolumeBGM = Mathf.Clamp(value, 0f, 1f);

            // The user level is combined with the current system level rather than written alone.
            audioSourceBGM.volume = GetFinalVolumeBGM();
        }
    }

    /// <summary>
    /// Example: user 0.8 and system 0.5 give a source volume of 0.4.
    /// </summary>
    public float GetFinalVolumeBGM()
    {
        return UserVolumeBGM * SysVolumeBGM;
    }

    public float GetFinalVolumeETCBGM()
    {
        return UserVolumeBGM * SysVolumeETCBGM;
    }

    /// <summary>
    /// System-side BGM level, set by PlayBGM, PlayETCBGM, the fade tweens and LerpBgmVolume. Its
    /// private setter does not clamp and immediately refreshes the BGM source volume.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]   // BGM 게임 로직에서만 해당되는 부분 BGM전환시 들어가는 값
    private float sysVolumeBGM = 1f;
    public float SysVolumeBGM
    {
        get { return sysVolumeBGM; }
        private set
        {
            sysVolumeBGM = value;
            audioSourceBGM.volume = GetFinalVolumeBGM();
        }
    }

    [SerializeField]
    [Range(0f, 1f)]
    private float sysVolumeETCBGM = 1f; // BGM 이벤트 BGM등 세부과정에서 사용, 배경음을 뮤트 시키고 사용될 사운드

    public float SysVolumeETCBGM
    {
        get { return sysVolumeETCBGM; }
        private set
        {
            sysVolumeETCBGM = value;

            audioSourceETCBGM.volume = GetFinalVolumeETCBGM();
        }
    }

    AudioSource audioSourceEFT;
    AudioSource audioSourceEFTLoop;
    AudioSource audioSourceBGM;
    AudioSource audioSourceETCBGM;
    public AudioSource BgmAudioSource
    {
        get { return audioSourceBGM; }
    }

    /// <summary>
    /// Keyed by SoundClip name; AddSoundData keeps the first entry for an id and rejects later
    /// ones.
    /// </summary>
    private Dictionary<string, SoundData> soundDataPool = new Dictionary<string, SoundData>();

    protected override void Init()
    {
        // Added only when absent, so a listener already on this object is reused rather than
        // duplicated.
        if (gameObject.GetComponent<AudioListener>() == null)
        {
            gameObject.AddComponent<AudioListener>();
        }
        audioSourceEFT = gameObject.AddComponent<AudioSource>();
        audioSourceBGM = gameObject.AddComponent<AudioSource>();

        audioSourceEFTLoop = gameObject.AddComponent<AudioSource>();
        audioSourceETCBGM = gameObject.AddComponent<AudioSource>();

        // Clips are assigned and started only through the play methods.
        audioSourceEFT.playOnAwake = false;
        audioSourceBGM.playOnAwake = false;
        audioSourceEFTLoop.playOnAwake = false;
        audioSourceETCBGM.playOnAwake = false;

        LoadSoundData();
    }

    /// <summary>
    /// Goes through the property setters, so stored values are clamped and applied to the listener
    /// and sources; a missing key gives 1.
    /// </summary>
    public void VolumeLoad()
    {
        // 사운드 세팅.... 
        VolumeAudio = PlayerPrefs.GetFloat("VolumeAudio", 1f);
        UserVolumeETF = PlayerPrefs.GetFloat("UserVolumeETF", 1f);
        UserVolumeBGM = PlayerPrefs.GetFloat("UserVolumeBGM", 1f);
    }

    public void VolumeSave()
    {
        // 사운드 볼륨값 저장
        PlayerPrefs.SetFloat("VolumeAudio", VolumeAudio);
        PlayerPrefs.SetFloat("UserVolumeETF", UserVolumeETF);
        PlayerPrefs.SetFloat("UserVolumeBGM", UserVolumeBGM);
    }

    /// <summary>
    /// A clip is kept only if its upper-cased name exactly equals a SoundClip name, e.g.
    /// "button_click" matches BUTTON_CLICK; other clips are ignored. BGM is scanned before EFT, so
    /// if both folders hold the same name the BGM entry wins.
    /// </summary>
    void LoadSoundData()
    {
        string[] SoundEnumArray = System.Enum.GetNames(typeof(SoundClip));

        AudioClip[] tempClips = null;
        tempClips = Resources.LoadAll<AudioClip>("Sound/BGM");

        if (tempClips != null)
        {
            for (int i = 0; i < tempClips.Length; i++)
            {
                for (int j = 0; j < SoundEnumArray.Length; j++)
                {
                    string name = tempClips[i].name;
                    if (name.ToUpper().Equals(SoundEnumArray[j]))
                    {
                        SoundData data = new SoundData();
                        data.id = SoundEnumArray[j];
                        data.file = string.Format("Sound/BGM/{0}", name);
                        data.clip = tempClips[i];
                        AddSoundData(data);
                        break;
                    }
                }
            }
        }

        tempClips = Resources.LoadAll<AudioClip>("Sound/EFT");

        if (tempClips != null)
        {
            for (int i = 0; i < tempClips.Length; i++)
            {
                for (int j = 0; j < SoundEnumArray.Length; j++)
                {
                    string name = tempClips[i].name;
                    if (name.ToUpper().Equals(SoundEnumArray[j]))
                    {
                        SoundData data = new SoundData();
                        data.id = SoundEnumArray[j];
                        data.file = string.Format("Sound/EFT/{0}", name);
                        data.clip = tempClips[i];
                        AddSoundData(data);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns false for null data or an id already present, leaving the existing entry unchanged.
    /// </summary>
    public bool AddSoundData(SoundData data)
    {
        if (data == null)
        {
            return false;
        }

        if (soundDataPool.ContainsKey(data.id))
        {
            return false;
        }
        soundDataPool.Add(data.id, data);
        return true;
    }

    public void RemoveSoundData(string id)
    {
        soundDataPool.Remove(id);
    }

    public void ClearData()
    {
        soundDataPool.Clear();
    }

    public SoundData GetSoundData(string _id)
    {
        if (soundDataPool.ContainsKey(_id))
        {
            return soundDataPool[_id];
        }
        return null;
    }

    public AudioSource PlayEFT(SoundClip clip, float volume = 1f)
    {
        return PlayEFT(clip.ToString(), volume);
    }

    public AudioSource PlayEFT(string _id, float volume = 1f)
    {
        SoundData data = GetSoundData(_id);
        if (data != null)
        {
            return PlayEFT(data.clip, volume);
        }
        return null;
    }

    /// <summary>
    /// PlayOneShot lets several effects overlap on one source. The source is returned even when the
    /// clip is null and nothing plays.
    /// </summary>
    public AudioSource PlayEFT(AudioClip clip, float volume = 1f)
    {
        if (clip != null)
        {
            audioSourceEFT.PlayOneShot(clip, volume);
        }
        return audioSourceEFT;
    }

    public AudioSource PlayEFTLoop(string _id, float delay = 0f)
    {
        SoundData data = GetSoundData(_id);
        if (data != null)
        {
            return PlayEFTLoop(data.clip, delay);
        }
        return null;
    }

    /// <summary>
    /// The single loop source holds one clip, so a new call replaces whatever loop was playing.
    /// </summary>
    public AudioSource PlayEFTLoop(AudioClip clip, float delay = 0f)
    {
        audioSourceEFTLoop.clip = clip;
        audioSourceEFTLoop.loop = true;
        audioSourceEFTLoop.PlayDelayed(delay);

        return audioSourceEFTLoop;
    }

    public AudioSource PlayBGM(SoundClip clip, bool loop = true, float volume = 1f, float delay = 0f)
    {
        return PlayBGM(clip.ToString(), loop, volume, delay);
    }

    public AudioSource PlayBGM(string _id, bool loop, float volume = 1f, float delay = 0f)
    {
        SoundData data = GetSoundData(_id);
        if (data != null)
        {
            return PlayBGM(data.clip, loop, volume, delay);
        }
        return null;
    }

    /// <summary>
    /// Nothing happens if this clip is already assigned, so repeat calls neither restart the track
    /// nor change its loop or volume. Otherwise the volume argument becomes the system level and
    /// the secondary BGM is muted.
    /// </summary>
    public AudioSource PlayBGM(AudioClip clip, bool loop, float volume = 1f, float delay = 0f)
    {
        if (audioSourceBGM.clip != clip)
        {
            SysVolumeBGM = volume;
            SysVolumeETCBGM = 0;
            audioSourceBGM.clip = clip;
            audioSourceBGM.loop = loop;
            audioSourceBGM.PlayDelayed(delay);
        }
        return audioSourceBGM;
    }

    public AudioSource PlayETCBGM(AudioClip clip, bool loop, float volume = 1f, float delay = 0f)
    {
        // Restarts when the clip differs, the source has stopped or it was muted. The main BGM is
        // muted through its system level but is not stopped.
        if (audioSourceETCBGM.clip != clip || !audioSourceETCBGM.isPlaying || SysVolumeETCBGM == 0f)
        {
            SysVolumeBGM = 0;
            SysVolumeETCBGM = volume;
            audioSourceETCBGM.clip = clip;
            audioSourceETCBGM.loop = loop;
            audioSourceETCBGM.PlayDelayed(delay);
        }

        return audioSourceETCBGM;
    }


    /// <summary>
    /// Half of duration goes to the fade-out and half to the fade-in; duration 1 gives 0.5 s each.
    /// The new track starts at system level 0 and always rises to 1. If nothing is playing, the
    /// fade-out is skipped.
    /// </summary>
    public void PlayBGMFadeSwitch(AudioClip clip, bool loop = true, float duration = 1f)
    {
        if (audioSourceBGM.clip == clip) return;

        var fade_time = duration * 0.5f;

        if (!audioSourceBGM.isPlaying)
        {
            PlayBGM(clip, loop, 0f);
            DOTween.To(() => SysVolumeBGM, x => SysVolumeBGM = x, 1f, fade_time);
        }
        else
        {
            DOTween.To(() => SysVolumeBGM, x => SysVolumeBGM = x, 0f, fade_time).OnComplete(() =>
            {
                PlayBGM(clip, loop, 0f);
                DOTween.To(() => SysVolumeBGM, x => SysVolumeBGM = x, 1f, fade_time);
            });
        }
    }

    /// <summary>
    /// Fades the main BGM out, then starts the clip on the secondary source and raises its level
    /// from its current value to 1. Unlike PlayETCBGM, it restarts even the same clip.
    /// </summary>
    public void PlayETCBgmFadeSwitch(AudioClip clip, bool loop = true, float duration = 1f)
    {
        var fade_time = duration * 0.5f;

        DOTween.To(() => SysVolumeBGM, x => SysVolumeBGM = x, 0f, fade_time).OnComplete(() =>
        {
            audioSourceETCBGM.clip = clip;
            audioSourceETCBGM.loop = loop;
            audioSourceETCBGM.PlayDelayed(0);
            DOTween.To(() => SysVolumeETCBGM, x => SysVolumeETCBGM = x, 1f, fade_time);
        });
    }

    /// <summary>
    /// Reverses the ETC switch over two 0.5 s stages: the secondary level falls to 0 and playback
    /// stops, then the main BGM rises back to 1.
    /// </summary>
    public void StopEtcBgm()
    {
        DOTween.To(() => SysVolumeETCBGM, x => SysVolumeETCBGM = x, 0f, 0.5f).OnComplete(() =>
        {
            if (audioSourceETCBGM.isPlaying)
            {
                audioSourceETCBGM.Stop();
            }
            DOTween.To(() => SysVolumeBGM, x => SysVolumeBGM = x, 1f, 0.5f);
        });
    }

    public void StopEFT()
    {
        audioSourceEFT.Stop();
    }

    public void StopEFTLoop()
    {
        audioSourceEFTLoop.Stop();
    }

    public void StopBGM()
    {
        audioSourceBGM.Stop();
    }


    public void PauseEFT()
    {
        audioSourceEFT.Pause();
    }

    public void UnPauseETF()
    {
        audioSourceEFT.UnPause();
    }

    public void PauseEFTLoop()
    {
        audioSourceEFTLoop.Pause();
    }

    public void UnPauseETFLoop()
    {
        audioSourceEFTLoop.UnPause();
    }

    public void PauseBGM()
    {
        audioSourceBGM.Pause();
    }

    public void UnPauseBGM()
    {
        audioSourceBGM.UnPause();
    }

    public void MainBgmStart()
    {
        StartCoroutine(PlayMainBgm());
    }

    /// <summary>
    /// Plays SoundClip values 0 through 4 one at a time without looping and picks a different one
    /// of them next, so no track plays twice in a row. The loop never ends on its own.
    /// </summary>
    IEnumerator PlayMainBgm()
    {
        int currentBgm = Random.Range(0, 5);
        int preMainBgm = currentBgm;

        while (true)
        {
            audioSourceBGM.clip = GetSoundData(((SoundClip)currentBgm).ToString()).clip;
            audioSourceBGM.loop = false;
            audioSourceBGM.Play();

            // A paused source keeps a nonzero time, so a pause holds the playlist instead of
            // advancing it.
            while (audioSourceBGM.isPlaying || audioSourceBGM.time != 0)
            {
                yield return null;
            }

            currentBgm = Random.Range(0, 5);

            while (preMainBgm == currentBgm)
            {
                currentBgm = Random.Range(0, 5);
            }
            preMainBgm = currentBgm;
            yield return null;
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. If the source is null or not playing at the start, the
    /// callback fires at once. Otherwise it waits until playback stops with time back at 0, so a
    /// pause does not count as the end.
    /// </summary>
    public IEnumerator OnPlayEndEvent(AudioSource audioSource, System.Action onPlayEnd)
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            while (true)
            {
                if (!audioSource.isPlaying && audioSource.time == 0f)
                    break;

                yield return null;
            }
        }

        onPlayEnd?.Invoke();
    }

    public void PlayButtonClick()
    {
        PlayEFT(SoundClip.BUTTON_CLICK);
    }

    float _noteTime;
    int _noteIndex;
    public void InitNoteClip()
    {
        _noteTime = 0f;
    }
    /// <summary>
    /// Each call within 2 s of the previous one returns the next note, counting up from NOTE_2 by
    /// enum value and wrapping to NOTE_1 after NOTE_8. A longer gap, or a reset by InitNoteClip,
    /// restarts at NOTE_1. Example: calls at 1.0, 1.5 and 2.0 s give NOTE_1, NOTE_2 and NOTE_3, and
    /// a call at 5.0 s gives NOTE_1 again.
    /// </summary>
    public SoundClip GetNoteClip()
    {
        SoundClip result = SoundClip.NOTE_1;
        // A zero time is the "not started" marker that InitNoteClip sets.
        if (_noteTime == 0f)
        {
            _noteTime = Time.time;
            result = SoundClip.NOTE_1;
            _noteIndex = (int)SoundClip.NOTE_2;
        }
        else
        {
            if (Time.time - _noteTime <= 2f)
            {
                result = (SoundClip)_noteIndex;
                _noteIndex++;

                if (result == SoundClip.NOTE_8)
                {
                    _noteIndex = (int)SoundClip.NOTE_1;
                }

                _noteTime = Time.time;
            }
            else
            {
                _noteTime = Time.time;
                result = SoundClip.NOTE_1;
                _noteIndex = (int)SoundClip.NOTE_2;
            }
        }
        return result;
    }

    float _tickTockDelay;
    IEnumerator _tickTockProc = null;
    /// <summary>
    /// Only one countdown coroutine runs; calling again while it runs just refills the delay to 10
    /// seconds.
    /// </summary>
    public void TickTockPlay()
    {
        if (_tickTockProc == null)
        {
            _tickTockDelay = 10f;
            _tickTockProc = TickTockProc();
            StartCoroutine(_tickTockProc);
        }
        else
        {
            _tickTockDelay = 10f;
        }
    }

    IEnumerator TickTockProc()
    {
        // Time only counts down while CardManager._canCardClick is true, and the loop ends once
        // the delay drops below zero.
        while (_tickTockDelay >= 0f)
        {
            if (CardManager._canCardClick)
            {
                _tickTockDelay -= Time.deltaTime;
            }
            yield return null;
        }

        _tickTockDelay = 0f;
        _tickTockProc = null;
    }

    /// <summary>
    /// Sets the delay to 0, which still passes the &gt;= 0 test, so the coroutine ends only after
    /// one more decrementing frame.
    /// </summary>
    public void TickTockStop()
    {
        _tickTockDelay = 0f;
    }

    /// <summary>
    /// Any running lerp is stopped first, so the newest target wins.
    /// </summary>
    public void LerpBgmVolume(float descVolume, float duration = 0.5f)
    {
        if (_lerpBgmVolumeProc != null)
        {
            StopCoroutine(_lerpBgmVolumeProc);
        }
        _lerpBgmVolumeProc = LerpBgmVolumeProc(descVolume, duration);
        StartCoroutine(_lerpBgmVolumeProc);
    }

    IEnumerator _lerpBgmVolumeProc = null;
    /// <summary>
    /// Uses unscaled time so the fade still runs when Time.timeScale is 0. With duration 0.5, speed
    /// is 2, so fs reaches 1 after about 0.5 s. The last assignment snaps exactly to the target.
    /// </summary>
    IEnumerator LerpBgmVolumeProc(float descVolume, float duration)
    {
        float fs = 0f;
        float speed = 1f / duration;
        float start = SysVolumeBGM;
        while (fs < 1f)
        {
            SysVolumeBGM = Mathf.Lerp(start, descVolume, fs);
            fs += Time.unscaledDeltaTime * speed;
            yield return null;
        }
        SysVolumeBGM = descVolume;
        _lerpBgmVolumeProc = null;
    }
}
