/*
 * A button that widens its box collider to 9999 in x and y while hovered, and restores the size
 * saved in Awake when the pointer leaves.
 */
using UnityEngine;

public class TeamViewSelectionCursor: Button
{
  public BoxCollider BoxCollider;
  public bool setup = false;

  public Vector3 originalColliderVector;

  private void Awake()
  {
    originalColliderVector = BoxCollider.size;
  }

  public override void Hover()
  {
    this.setup = true;
    BoxCollider.size = new Vector3(9999f, 9999f, originalColliderVector.z);
    base.Hover();
  }

  public override void Leave()
  {
    BoxCollider.size = new Vector3(originalColliderVector.x, originalColliderVector.y, originalColliderVector.z);
    base.Leave();
  }
}
