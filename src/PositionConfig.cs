using UnityEngine;

public class PositionConfig : MonoBehaviour {
    public Vector2 phone_pos;
    public Vector2 pad_pos;
	// Use this for initialization
	void Start () {
        RectTransform rt = transform as RectTransform;
        // Helper.Vector2P picks phone_pos or pad_pos, chosen once at start.
        rt.anchoredPosition = Helper.Vector2P(phone_pos, pad_pos);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
