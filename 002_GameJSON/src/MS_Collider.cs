/*
 * Gives a game object a box of width by height centred on its transform, with its edges in world
 * units. Subclasses set the size and then call _Init, which adds a kinematic 2D box collider and
 * rigidbody of that size.
 */
using UnityEngine;

public class MS_Collider : MonoBehaviour
{
	public Transform myT;

	// property

	public float width { get; protected set; }
	public float height { get; protected set; }

	/// <summary>
	/// Each edge lies half the size from the centre. For example, y 3 with height 2 gives top 4 and
	/// bottom 2.
	/// </summary>
	public float top { get { return myT.position.y + height / 2.0f; } }
	public float bottom { get { return myT.position.y - height / 2.0f; } }
	public float left { get { return myT.position.x - width / 2.0f; } }
	public float right { get { return myT.position.x + width / 2.0f; } }
	

	public MS_MiniGame.Ally ally { get; protected set; }
	public MS_MiniGame.Enemy enemy { get; protected set; }



	void Awake(){
		myT = this.transform;
	}

	/// <summary>
	/// Run this only after width and height are set, because the collider keeps the size it has
	/// when added.
	/// </summary>
	protected void _Init(){
		this.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		this.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
	}
}
