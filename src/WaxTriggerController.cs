using UnityEngine;

public class WaxTriggerController : BaseTriggerController
{
    public override void OnMaxContact()
    {
        // Only writes a log line; no game state changes.
        Debug.Log("Max Contact");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
