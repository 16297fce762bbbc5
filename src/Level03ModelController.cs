/*
 * Manages the level 3 model's three clothing colliders. Clearing destroys each collider's swapped
 * sprite and nulls the reference, removal destroys the collider objects, and EnableDrag turns on
 * sprite dragging.
 */
using UnityEngine;

public class Level03ModelController : BaseModelController
{
  public Collider2D cloth_col;
  public Collider2D pants_col;
  public Collider2D shoes_col;

  void ClearCloth(Collider2D col)
  {
    ChangeSpriteTriggerController change = col.GetComponent<ChangeSpriteTriggerController>();
    // Colliders without a ChangeSpriteTriggerController are skipped.
    if (change)
    {
      // Destroys the sprite object itself before dropping the reference to it.
      Destroy(change.need_change_sprite.sprite);
      change.need_change_sprite.sprite = null;
    }
  }
  public void ClearAllCloth()
  {
    Collider2D[] cols = new Collider2D[] { cloth_col, pants_col, shoes_col };
    foreach (Collider2D col in cols)
    {
      ClearCloth(col);
    }
  }
  public void DestroyDecCol2d()
  {
    Collider2D[] cols = new Collider2D[] { cloth_col, pants_col, shoes_col };
    foreach (Collider2D col in cols)
    {
      Destroy(col.gameObject);
    }
  }
  public void EnableDrag()
  {
    GetComponent<SpriteDrag>().enabled = true;
  }
  protected override void Start()
  {
    base.Start();
  }
  void Update()
  {

  }
}
