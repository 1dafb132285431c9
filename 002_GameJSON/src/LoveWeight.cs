using UnityEngine;

public class LoveWeight : MonoBehaviour {

	private Rigidbody2D rb; 
	public float forceX;
	public float forceY;
	public float minForceX;
	public float minForceY;
	public float variation;
	public Vector2 oriPos;
	public float timeMultiplier;
	private float time;
	// Use this for initialization
	void Start () {
		rb = gameObject.GetComponent<Rigidbody2D>();
	}

	/// Update is called at a fixed rate, regardless of the actual frame rate of the game.
	/// [*fixedDeltaTime*]: The interval in seconds at which physics and other fixed framerate updates (like MonoBehaviour's MonoBehaviour.FixedUpdate) are performed.
	void FixedUpdate()
	{
		// Own clock accumulated in physics steps, so the force wave follows the fixed timestep.
		time += Time.fixedDeltaTime;
		// The force swings between (1 - variation) and (1 + variation) times the base; variation
		// 0.2 gives 0.8 to 1.2.
		float v = Mathf.Sin (time*timeMultiplier) * variation;
		rb.AddForce(new Vector2(forceX*(1+v), forceY*(1+v)), ForceMode2D.Force);
	}

	public void ConnectRope(Rigidbody2D endRB)
	{
		HingeJoint2D hook = gameObject.AddComponent<HingeJoint2D>() as HingeJoint2D;
		// With auto-configure off, the anchors set below are used exactly as given.
		hook.autoConfigureConnectedAnchor = false;
		hook.connectedBody = endRB;
		hook.anchor = Vector2.zero;
		hook.connectedAnchor = new Vector2(0f, -0.6f); ;
		 
	}
}
