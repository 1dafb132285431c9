/*
 * On start, clears every listed TrailRenderer so none of them shows an old trail.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrassTrailRendererClearer : MonoBehaviour {
	public List<TrailRenderer> trs;	
	// Use this for initialization
	void Start () {
		for(int i = 0; i < trs.Count; i++)
		{
			trs[i].Clear();
		}
	}
	
}
