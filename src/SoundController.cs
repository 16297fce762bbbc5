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
    /// Starts unmuted whatever the saved setting, and the state is not written to PlayerPrefs here.
    /// </summary>
    bool isMux = false;

    Image img;

	// Use this for initialization
	void Start ()
	{
        img = GetComponent<Image>();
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
    }
	// Update is called once per frame
	void Update ()
	{
	
	}
}
