/*
 * Plays one looping background track, plus short effects from a pool of AudioSources on the same
 * persistent object. Two gates apply to all playback: m_bEnable, switched by Enable, and the
 * per-channel option flags. RePlayBGM and the private PlaySFX check both before playing. Music
 * clips reach the source through SetBGM, from either the resource loader or the asset bundle
 * loader, and SetBGM ignores null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music and sound effects. Registers itself globally in Awake, so it must exist before
/// the scene manager starts the login scene's music. Clips come from Resources (Sounds/BGM/,
/// Sounds/SFX/); a field's music comes from its asset bundle. Enable(false) silences everything
/// while a scene loads; the BGM and SE flags are the player's options.
/// </summary>
public class CSoundAction : MonoBehaviour
{
    public bool m_EnableBGM = true;
    public bool m_EnableSE = true;

    private bool m_bEnable = true;
    private float m_BGMVolume = 1f;
    private float m_SEVolume = 1f;

    private AudioSource m_BGMSource;
    private List<AudioSource> m_SFXSources = new List<AudioSource>();

    public bool IsBGM
    {
        get { return m_EnableBGM; }
        // Changing the flag only affects later RePlayBGM calls, so music already playing keeps
        // going.
        set { m_EnableBGM = value; }
    }

    public bool IsSE
    {
        get { return m_EnableSE; }
        set { m_EnableSE = value; }
    }

    public float BGMVolume
    {
        get { return m_BGMVolume; }
        // Applies to the playing track at once; m_BGMSource exists only after Awake has run.
        set { m_BGMVolume = value; m_BGMSource.volume = value; }
    }

    public float SEVolume
    {
        get { return m_SEVolume; }
        // Only effects started after the change use the new volume.
        set { m_SEVolume = value; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    void Awake()
    {
        Global.SoundAction = this;

        m_BGMSource = gameObject.AddComponent<AudioSource>();
        m_BGMSource.loop = true;

        // Passing the component keeps its whole GameObject, with every AudioSource on it, across
        // scene loads.
        DontDestroyOnLoad(this);
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    void OnDestroy()
    {
        // Clears the global only if no newer instance has replaced this one.
        if (Global.SoundAction == this)
            Global.SoundAction = null;
    }

    //로딩중에는 소리를 끈다.
    public void Enable(bool bEnable)
    {
        m_bEnable = bEnable;
        if (bEnable)
        {
            // Only the music resumes; effects stopped by Enable(false) are not restarted.
            RePlayBGM();
        }
        else
        {
            m_BGMSource.Stop();
            StopSFX();
        }
    }

    //=========================================================================================
    // BGM
    //=========================================================================================
    public void PlayBGM(string FileName)
    {
        SetBGM(Global.ResMgr.LoadAudioSource(FileName));
    }

    public void PlayBGMFromAssetBundle(string AssetName)
    {
        Global.AssetBundleMgr.LoadCacheType(AssetName, typeof(AudioClip), (Object Res) =>
        {
            SetBGM(Res as AudioClip);
        });
    }

    private void SetBGM(AudioClip Clip)
    {
        if (Clip == null)
            return;

        m_BGMSource.clip = Clip;
        RePlayBGM();
    }

    public void RePlayBGM()
    {
        // Returns when music is already playing, so repeated calls never restart the track from
        // the beginning.
        if (!m_bEnable || !m_EnableBGM || m_BGMSource.clip == null || m_BGMSource.isPlaying)
            return;

        m_BGMSource.volume = m_BGMVolume;
        m_BGMSource.Play();
    }

    public void StopBGM()
    {
        m_BGMSource.Stop();
    }

    //씬 이동: 이전 맵의 BGM은 다시 틀지 않는다.
    public void ClearBGM()
    {
        m_BGMSource.Stop();
        m_BGMSource.clip = null;
    }

    //=========================================================================================
    // SFX
    //=========================================================================================
    //bOverlap: false면 같은 소리가 이미 나는 중일 때 겹쳐 틀지 않는다.
    public void PlaySFX(uint SoundId, bool bOverlap = false)
    {
        PlaySFX(Global.DataMgr.GetFileListPath(SoundId), 1f, bOverlap);
    }

    public void PlaySFXFromSkill(uint SoundId, float Speed)
    {
        PlaySFX(Global.DataMgr.GetFileListPath(SoundId), Speed);
    }

    public void PlaySFX(string AssetName, float Speed)
    {
        PlaySFX(AssetName, Speed, true);
    }

    private void PlaySFX(string AssetName, float Speed, bool bOverlap)
    {
        if (!m_bEnable || !m_EnableSE || string.IsNullOrEmpty(AssetName))
            return;

        AudioClip Clip = Global.ResMgr.LoadAudioSource(Global.ResMgr[ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX] + AssetName);
        if (Clip == null)
            return;

        AudioSource Source = null;
        for (int i = 0; i < m_SFXSources.Count; ++i)
        {
            // The scan goes through every source even after it finds an idle one, so the
            // no-overlap check sees all playing copies; the last idle source wins.
            if (!m_SFXSources[i].isPlaying)
                Source = m_SFXSources[i];
            else if (!bOverlap && m_SFXSources[i].clip == Clip)
                return;
        }

        if (Source == null)
        {
            // The pool only grows: sources are reused when idle and never removed.
            Source = gameObject.AddComponent<AudioSource>();
            m_SFXSources.Add(Source);
        }

        Source.clip = Clip;
        Source.volume = m_SEVolume;
        // Pitch doubles as speed, so 2 plays the effect twice as fast and an octave higher.
        Source.pitch = Speed;
        Source.Play();
    }

    public void StopSFX()
    {
        for (int i = 0; i < m_SFXSources.Count; ++i)
            m_SFXSources[i].Stop();
    }
}
