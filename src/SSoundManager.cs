using UnityEngine;

/// <summary>
/// Sound effects by TypeSound, the run's music, the menu music and the aliens' tension loop, each
/// on its own AudioSource. Clips come from Resources/sounds by name.
/// </summary>
public class SSoundManager : MonoBehaviour
{
    private static SSoundManager instance = null;

    private AudioSource m_FX;
    private AudioSource m_Music;
    private AudioSource m_Tension;
    private AudioClip m_GameClip;
    private AudioClip m_MenuClip;

    public static SSoundManager GetInstance()
    {
        if (instance == null)
        {
            GameObject gameObject = new GameObject("SSoundManager");
            GameObject.DontDestroyOnLoad(gameObject);
            instance = gameObject.AddComponent<SSoundManager>();
        }

        return instance;
    }

    /// <summary>
    /// Volumes start from the save, and the menu music, which plays until a run starts, begins
    /// at once.
    /// </summary>
    void Awake()
    {
        m_FX = gameObject.AddComponent<AudioSource>();
        m_Music = gameObject.AddComponent<AudioSource>();
        m_Music.loop = true;
        m_Tension = gameObject.AddComponent<AudioSource>();
        m_Tension.loop = true;
        m_Tension.clip = loadClip("tension");
        m_GameClip = loadClip("music");
        m_MenuClip = loadClip("menu");

        setVolumeFX(SGamePackageSaveNew.GetInstance().sfxVolumen);
        setVolumeMusic(SGamePackageSaveNew.GetInstance().musicVolumen);
        playMenu();
    }

    private AudioClip loadClip(string name)
    {
        return Resources.Load("sounds/" + name, typeof(AudioClip)) as AudioClip;
    }

    public void playSoundFX(TypeSound sound)
    {
        m_FX.PlayOneShot(loadClip(sound.ToString()));
    }

    public void stopSoundSFX()
    {
        m_FX.Stop();
    }

    public void playMusic()
    {
        playTrack(m_GameClip);
    }

    public void playMenu()
    {
        playTrack(m_MenuClip);
    }

    /// <summary>
    /// A track already playing is left as it is, so repeated calls do not restart it.
    /// </summary>
    private void playTrack(AudioClip clip)
    {
        if (m_Music.clip != clip || !m_Music.isPlaying)
        {
            m_Music.clip = clip;
            m_Music.Play();
        }
    }

    public void pauseMusic()
    {
        m_Music.Pause();
    }

    public void stopMusic()
    {
        m_Music.Stop();
    }

    public void playTension()
    {
        m_Tension.Play();
    }

    public void stopTension()
    {
        m_Tension.Stop();
    }

    public void setVolumeFX(float volume)
    {
        m_FX.volume = volume;
    }

    public float getVolumeFX()
    {
        return m_FX.volume;
    }

    /// <summary>
    /// The tension loop counts as music.
    /// </summary>
    public void setVolumeMusic(float volume)
    {
        m_Music.volume = volume;
        m_Tension.volume = volume;
    }

    public void setPitchFX(float pitch)
    {
        m_FX.pitch = pitch;
    }

    public void setPitchMusic(float pitch)
    {
        m_Music.pitch = pitch;
        m_Tension.pitch = pitch;
    }
}
