/*
 * Declares three MonoBehaviours whose Start and Update bodies are empty, so attaching them has no
 * effect on any frame.
 */
using UnityEngine;

public partial class Curve : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}

public class AnimateItem : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}


public class AnimatePrivateItem : MonoBehaviour
{
	void Start ()
	{

	}

	void Update ()
	{

	}
}
