using UnityEngine;

public class LoveRope : MonoBehaviour {
	public Rigidbody2D hook;
	public GameObject linkPrefab;
	private Transform[] linksTf ;

	public LoveWeight weight;

	public LineRenderer line;
	private Vector3[] pos;

	/// <summary>
	/// One line vertex is used per link plus one for the hook, so 7 links make 8 points.
	/// </summary>
	public int links = 7; // Possible number of links in a rope
    // Use this for initialization
    void Start () {
		GenerateRope ();
	}

	public void GenerateRope()
	{ 
		Rigidbody2D previousRB = hook;
		linksTf = new Transform[ links ] ;
		for (int i = 0; i < links; i ++)
        {
			GameObject link = Instantiate(linkPrefab, transform);
			HingeJoint2D hingeJoint = link.GetComponent<HingeJoint2D>();
			// Each link hinges to the one before it, with the first hinged to the hook.
			hingeJoint.connectedBody = previousRB;
			linksTf[ i ] = link.transform ;
			//Hook link to rope and to the next link (Except for the last one, as there is no more link to continue the hookup)
			if (i < links - 1) {
				previousRB = link.GetComponent<Rigidbody2D>();
			} 
			else { 
				//Attach the weight to the last node of the rope
				weight.ConnectRope(link.GetComponent<Rigidbody2D>());
			}
			
		}

		line.positionCount = links + 1;
		pos = new Vector3[ links + 1 ] ;
		// The hook's position is read once here; Update refreshes only the link points.
		pos[ 0 ] = hook.transform.localPosition ;
	}

	/// <summary>
	/// Update uses pos and linksTf, which exist only after GenerateRope has run in Start.
	/// </summary>
	void Update(){
		for( int i = 0 ; i < links ; i++ ) {
			pos[ i + 1 ] = linksTf[ i ].localPosition ;
		}
		line.SetPositions( pos ) ;
	}
}
