using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slot that takes the dropped item's picture. A new Sprite is made, since the slot's sprite is destroyed when cleared.
/// </summary>
public class ChangeSpriteTriggerController : BaseTriggerController
{
    public SpriteRenderer need_change_sprite;

    public override void OnMaxContact()
    {
        Image img = m_tool.GetComponentInChildren<Image>();
        need_change_sprite.sprite = Helper.TextureToSprite(img.sprite.texture);
        isFinish = true;
    }
}
