using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Button that switches global mute by setting AudioListener volume to 0 or 1.
/// </summary>
public class SoundController : MonoBehaviour
{
    public Sprite normal_sprite;
    public Sprite mux_sound_sprite;

    /// <summary>
    /// Starts from the saved "audio" setting (0 is muted), and each switch saves it.
    /// </summary>
    bool isMux = false;

    Image img;

	// Use this for initialization
	void Start ()
	{
        img = GetComponent<Image>();
        isMux = PlayerPrefs.GetInt("audio", 1) == 0;
        if (isMux)
        {
            img.sprite = mux_sound_sprite;
        }
	}

    public void OnMux()
    {
        isMux = !isMux;

        if (isMux)
        {
            img.sprite = mux_sound_sprite;
        }
        else
        {
            img.sprite = normal_sprite;
        }

        if (isMux)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
        PlayerPrefs.SetInt("audio", isMux ? 0 : 1);
    }
	// Update is called once per frame
	void Update ()
	{
	
	}
}
