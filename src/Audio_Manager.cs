using UnityEngine;

/// <summary>
/// Plays the sound effects on one AudioSource, and vibrates the phone.
/// </summary>
public class Audio_Manager : MonoBehaviour
{
    public static Audio_Manager _instance;
    public AudioSource EffectsSource;
    public AudioClip ButtonClip, DaimondClip, CoinClip, ThrowClip, FailClip, LogsDestroyClip, HitClip;

    private void Awake()
    {
        _instance = this;
    }

    void PlayEffect(AudioClip clip)
    {
        EffectsSource.clip = clip;
        EffectsSource.Play();
    }

    public void playBtnSound()
    {
        PlayEffect(ButtonClip);
    }

    public void PlayDaimondSound()
    {
        PlayEffect(DaimondClip);
    }

    public void PlayCoinSound()
    {
        PlayEffect(CoinClip);
    }

    public void PlayShurikenThrowSound()
    {
        PlayEffect(ThrowClip);
    }

    public void PlayShurikenFailSound()
    {
        PlayEffect(FailClip);
    }

    public void PlayLogsDestroySound()
    {
        PlayEffect(LogsDestroyClip);
    }

    public void PlayShurikenHitSound()
    {
        PlayEffect(HitClip);
    }

    /// <summary>
    /// Handheld.Vibrate takes no length, so the phone vibrates for its own default time.
    /// </summary>
    public void vibrate(long milliseconds)
    {
        Handheld.Vibrate();
    }
}
