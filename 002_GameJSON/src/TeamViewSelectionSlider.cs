/*
 * Swaps a slider's collider between its stored size and a 1000 by 1500 box while a finger hovers,
 * turning off the cursor's collider until leave restores both.
 */
using UnityEngine;

public class TeamViewSelectionSlider : Button {
    public TeamViewSelectionCursor Cursor;
    public BoxCollider boxCollider;
	public bool setup = false;
	public Vector3 storedColliderVector;

	public override void Hover(){
		// Only the first hover stores the size, so later hovers never save the enlarged box as the
		// original.
		if (setup == false) {
			storedColliderVector = new Vector3(boxCollider.size.x, boxCollider.size.y, boxCollider.size.z);
		}
		setup = true;

		boxCollider.size = new Vector3 (1000, 1500, storedColliderVector.z);

        this.Cursor.BoxCollider.enabled = false;
        base.Hover();
    }

    public override void Leave(){
        this.Cursor.BoxCollider.enabled = true;
		boxCollider.size = new Vector3 (storedColliderVector.x, storedColliderVector.y, storedColliderVector.z);

        base.Leave();
    }
}
