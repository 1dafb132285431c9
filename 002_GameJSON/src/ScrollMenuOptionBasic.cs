/*
 * Displays a scroll-menu option built from a Content model: _Init writes the title into the
 * TextContent on title_TM and, when a GameObject was supplied, moves it under objectContainer.
 * Content only carries values, and its three constructors differ in which fields they fill.
 */
using UnityEngine;

public class ScrollMenuOptionBasic : ScrollMenuOption
{
	public TextMesh title_TM;
	public GameObject objectContainer;
	// MODEL
	public class Content
	{
		public string title;
		public int    iconIndex;
		public bool   isSpecial;
		public int    badgeCount;
		public GameObject go2Add;
		
		public Content (string title, bool isSpecial)
		{
			this.title     = title;
			this.isSpecial = isSpecial;
			this.iconIndex = -1;
			this.badgeCount = 0;
		}
		public Content (string title, int iconIndex = -1, bool isSpecial = false, int badgeCount = 0, GameObject go2Add = null)
		{
			this.title      = title;
			this.iconIndex  = iconIndex;
			this.isSpecial  = isSpecial;
			this.badgeCount = badgeCount;
			this.go2Add     = go2Add;
			
		}
		public Content (string title, GameObject go2Add)
		{
			this.title      = title;
			this.go2Add     = go2Add;
			
		}
	}

	protected override void _Init ()
	{
		// data must be a Content, otherwise c is null and the next line throws.
		var c = data as ScrollMenuOptionBasic.Content;
		
		title_TM.GetComponent<TextContent>().Text = c.title;
		
		if (c.go2Add != null)
		{
			_AddGO (c.go2Add);
		}
	}

	private void _AddGO (GameObject go)
	{
		// Local values are saved first because assigning parent keeps the world pose and
		// recomputes the local ones; restoring them puts the object at its own local layout inside
		// the container.
		var p  = go.transform.localPosition;
		var r  = go.transform.localEulerAngles;
		var s  = go.transform.localScale;
		
		go.transform.parent = objectContainer.transform;
		go.transform.localPosition = p;
		go.transform.localEulerAngles = r;
		go.transform.localScale = s;
	}
	
}
