/*
 * Stores the sound and vibrate toggles in PlayerPrefs as 0 for on and 1 for off, with a missing
 * key read as on. OnEnable syncs both icons, setSound flips sound and stops or starts every
 * AudioSource on myAudioSource, and SetVibrate flips the flag that ScoreIdentifier reads before
 * vibrating. Stored values other than 0 or 1 match no case, so the toggles do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour
{
 public Image SoundMage;
 public Image vibrateImage;    public Sprite SoundOn;
    public Sprite soundOff;

    public Sprite vibrateOn;
    public Sprite vibrateOff;
    

    public GameObject myAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Both icons are refreshed from the stored values.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerPrefs.GetInt("sound", 0) == 0)
        {
            SoundMage.sprite = SoundOn;
        }
        else
        {
            SoundMage.sprite = soundOff;
        }

        if (PlayerPrefs.GetInt("vibrate", 0) == 0)
        {
            vibrateImage.sprite = vibrateOn;
        }
        else
        {
            vibrateImage.sprite = vibrateOff;
        }
    }

    public void setSound()
    {

        switch (PlayerPrefs.GetInt("sound", 0))
        {
            case 0:
                SoundMage.sprite = soundOff;
                PlayerPrefs.SetInt("sound", 1);
                // Turning sound off stops every source on the object that is currently playing.
                foreach (var audioSource in myAudioSource.GetComponents<AudioSource>())
                {
                    if (audioSource.isPlaying)
                    {
                        audioSource.Stop();
                    }

                   

                }

                break;
                
                case 1:
                SoundMage.sprite = SoundOn;
                PlayerPrefs.SetInt("sound", 0);
                
                
                
                // Turning sound on plays every stopped source on the object, whichever ones were
                // playing before.
                foreach (var audioSource in myAudioSource.GetComponents<AudioSource>())
                {
                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }

                   

                }

                break;
        }
    }
    
    public void SetVibrate()
    {

        switch (PlayerPrefs.GetInt("vibrate", 0))
        {
            case 0:
                vibrateImage.sprite = vibrateOff;
                // The new value takes effect on the next hit, since ScoreIdentifier reads it each
                // time.
                PlayerPrefs.SetInt("vibrate", 1);
                break;
                
                case 1:
                    vibrateImage.sprite = vibrateOn;
                PlayerPrefs.SetInt("vibrate", 0);
                break;
        }
    }
}
