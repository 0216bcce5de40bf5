/*
 * Keeps one persistent audio object that plays one-shot effects through a single AudioSource and
 * mutes or restores all game audio through the global listener volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [SerializeField]
    private AudioSource soundEffect;
    [SerializeField]
    private AudioClip clickButtonSoundEffect;
    
    [HideInInspector]
    public bool sound = true;

    private void Awake()
    {
        // The first instance becomes the shared one; a later copy destroys its own game object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Flips the flag and sets the global listener volume to 1 when on and 0 when off; the
    /// AudioSource itself is left as it is.
    /// </summary>
    public void SwitchSound()
    {
        sound = !sound;

        if (sound)
        {
            AudioListener.volume = 1.0f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    }

    public void ClickButton()
    {
        PlaySound(clickButtonSoundEffect);
    }

    public void PlaySound(AudioClip audio)
    {
        soundEffect.PlayOneShot(audio);
    }
}
