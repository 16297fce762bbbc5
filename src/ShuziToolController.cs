/*
 * On each pick, the listener chooses shave_trigger when GameData's ModelId is 1 and hair_trigger
 * for any other id.
 */
using UnityEngine;

public class ShuziToolController : BaseToolController
{
    public RectTransform shave_trigger;

    public RectTransform hair_trigger;

    // Use this for initialization
    override protected void Start()
    {
        base.Start();
        // Added after base.Start, once per Start call.
        on_pick_event.AddListener(() =>
        {
            int _id = GameData.GetInstance().ModelId;


            RectTransform trigger = _id != 1 ? hair_trigger : shave_trigger;
        });
    }
}
