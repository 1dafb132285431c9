/*
 * Lays out dialog content as a vertical stack held in static state shared by all callers. Each Add
 * call places items below the current height, records them in childT and grows currentLength and
 * widestX. Items are placed by their renderer bounds, with an offset so the bounds center rather
 * than the pivot lands on the target. A GetResultAndClear overload then parents the recorded items
 * under a new GameObject centered on the stack, adds a collider, radio button or border sized to
 * the content as asked, and resets the state. Only one block can be built at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubDialogObject {
	/// <summary>
	/// Items added since the last clear; GetResultAndClear reparents them.
	/// </summary>
	static List<Transform> childT=new List<Transform>(10);
	/// <summary>
	/// Height before the newest row; AddGOToLeft uses it to center an item beside that row.
	/// </summary>
	static float lastCurrentLength;
	/// <summary>
	/// Total stacked height; rows go downward from y 0, so the next row's top is at -currentLength.
	/// </summary>
	static float currentLength=0;
	/// <summary>
	/// Left edge of the last row placed by the centering calls.
	/// </summary>
	static float lastStartX=0;//for left part usage only
	/// <summary>
	/// Widest row so far; used for centering, colliders and backgrounds.
	/// </summary>
	static float widestX=0;
	
	public static float GetHeight() {
		return currentLength;
	}

	public static float GetWidth() {
		return widestX;
	}
	
	public static void AddBackground(Texture t) {
	}
	
	/// <summary>
	/// Shifts every item except exceptionT left by half the width beyond 2; widestX 3 gives a 0.5
	/// shift, and 2 or less moves nothing.
	/// </summary>
	public static void AdjustChildPosition(Transform exceptionT) {
		if (widestX>2) {
			float xOffSet=(widestX-2)/2.0f;
			
			for(int i=0;i<childT.Count;i++) {
				if (childT[i]!=exceptionT) {
					childT[i].transform.localPosition-=new Vector3(xOffSet,0,0);
				}
			}
		}
	}

	
	/// <summary>
	/// Same stacking as the single AddGO, but lastStartX and widestX stay unchanged.
	/// </summary>
	public static void AddGOToYOnly(Transform t) {
		Bounds bound=t.GetComponent<Renderer>().bounds;
		Vector3 tSize=bound.size;
		Vector3 deltaCenterPosFromPosition=t.position-bound.center;
		// Example: currentLength 1 and an item 0.4 tall put its bounds center at y -1.2 and its
		// top at -1, then currentLength becomes 1.4.
		t.position=new Vector3(0,-currentLength-tSize.y/2.0f,0)+deltaCenterPosFromPosition;
		childT.Add(t);
		lastCurrentLength=currentLength;
		currentLength+=tSize.y;
	}
	
	public static void AddGO(Transform t) {
		Bounds tBounds=t.GetComponent<Renderer>().bounds;
		Vector3 tSize=tBounds.size;
		Vector3 deltaCenterPosFromPosition=t.position-tBounds.center;
		t.position=new Vector3(0,-currentLength-tSize.y/2.0f,0)+deltaCenterPosFromPosition;
		childT.Add(t);
		lastCurrentLength=currentLength;
		currentLength+=tSize.y;
		// Left edge of this centered item, later read by AddGOToLeft and AddGOToLeft2.
		lastStartX=-tSize.x/2.0f;
		if (tSize.x>widestX) {
			widestX=tSize.x;
		}
	}
	
	public static void AddGOToLeft2(Transform t,float xOffSet=0) {
		Bounds bound=t.GetComponent<Renderer>().bounds;
		Vector3 tSize=bound.size;
		Vector3 deltaCenterPosFromPosition=t.position-bound.center;
		// The item's right edge lands at lastStartX plus xOffSet, to the left of the last centered
		// row, as a new row.
		t.position=new Vector3(lastStartX+xOffSet-tSize.x/2.0f,-currentLength-tSize.y/2.0f,0)+deltaCenterPosFromPosition;
		childT.Add(t);
		lastCurrentLength=currentLength;
		currentLength+=tSize.y;
		
		if (tSize.x>widestX) {
			widestX=tSize.x;
		}
	}
	
	public static void AddGOToLeft(Transform t,float xOffSet=0,float yOffset=0) {
		Bounds bound=t.GetComponent<Renderer>().bounds;
		Vector3 tSize=bound.size;
		Vector3 deltaCenterPosFromPosition=t.position-bound.center;
		// The y term is the midpoint of lastCurrentLength and currentLength, the middle of the
		// newest row; e.g. 1 and 1.4 give -1.2. currentLength is left unchanged, so the item sits
		// beside that row.
		t.position=new Vector3(lastStartX+xOffSet-tSize.x/2.0f,-(lastCurrentLength-(lastCurrentLength-currentLength)/2)+yOffset,0)+deltaCenterPosFromPosition;
		childT.Add(t);
	
		if (tSize.x>widestX) {
			widestX=tSize.x;
		}
	}
	
	/// <summary>
	/// xPosRelateToCenter gives each item's left edge; it must match t in length and have at least
	/// one entry.
	/// </summary>
	public static void AddGO(Transform[] t,float[] xPosRelateToCenter) {
		Bounds[] tBounds=new Bounds[t.Length];
		Vector3[] tSize=new Vector3[t.Length];
		Vector3[] deltaCenterPosFromPosition=new Vector3[t.Length];
		
		float maxHeight=0;
		
		for(int i=0;i<t.Length;i++) {
			tBounds[i]=t[i].GetComponent<Renderer>().bounds;
			tSize[i]=tBounds[i].size;
			if (maxHeight<tSize[i].y) {
				maxHeight=tSize[i].y;
			}
			
			deltaCenterPosFromPosition[i]=t[i].position-tBounds[i].center;
		}
		
		for(int i=0;i<t.Length;i++) {
			// Each item's top sits at -currentLength, so shorter items are top-aligned and the row
			// advances by the tallest.
			t[i].position=new Vector3(xPosRelateToCenter[i]+tSize[i].x/2.0f,-currentLength-tSize[i].y/2.0f,0)+deltaCenterPosFromPosition[i];
			
			childT.Add(t[i]);
		}

		lastCurrentLength=currentLength;
		currentLength+=maxHeight;
		lastStartX=xPosRelateToCenter[0];
		
		// Width runs from the first left edge to the last item's right edge.
		float xWidth=xPosRelateToCenter[xPosRelateToCenter.Length-1]-xPosRelateToCenter[0]+tSize[tSize.Length-1].x;
		
		if (xWidth>widestX) {
			widestX=xWidth;
		}
	}
	
	public static void AddGO(Transform[] t,float xSpacing=0) {
		Bounds[] tBounds=new Bounds[t.Length];
		Vector3[] tSize=new Vector3[t.Length];
		Vector3[] deltaCenterPosFromPosition=new Vector3[t.Length];
		
		float maxHeight=0;
		float totalXLength=0;
		
		for(int i=0;i<t.Length;i++) {
			tBounds[i]=t[i].GetComponent<Renderer>().bounds;
			tSize[i]=tBounds[i].size;
			if (maxHeight<tSize[i].y) {
				maxHeight=tSize[i].y;
			}
			
			deltaCenterPosFromPosition[i]=t[i].position-tBounds[i].center;
			totalXLength+=tSize[i].x;
		}
		
		// Spacing counts n+1 times, on both ends and between items; widths 1 and 2 with spacing
		// 0.5 total 4.5, putting centers at -1.25 and 0.75.
		totalXLength+=xSpacing*(t.Length+1);
		float cumulatedX=0;

		for(int i=0;i<t.Length;i++) {
			// Items are vertically centered on the row's tallest height.
			t[i].position=new Vector3(-totalXLength/2.0f+cumulatedX+xSpacing+tSize[i].x/2.0f,-currentLength-maxHeight/2.0f,0)+deltaCenterPosFromPosition[i];
			cumulatedX+=xSpacing+tSize[i].x;
			
			childT.Add(t[i]);
        }

		lastCurrentLength=currentLength;
		currentLength+=maxHeight;
		lastStartX=-totalXLength/2.0f+xSpacing;
		
		if (totalXLength>widestX) {
			widestX=totalXLength;
		}
	}

	/// <summary>
	/// Places a row like the spaced AddGO, but starting at leftStartPos instead of centering it.
	/// </summary>
	public static void AddGOToLeft(Transform[] t,float xSpacing,float leftStartPos) {
		Bounds[] tBounds=new Bounds[t.Length];
		Vector3[] tSize=new Vector3[t.Length];
		Vector3[] deltaCenterPosFromPosition=new Vector3[t.Length];
		
		float maxHeight=0;
		float totalXLength=0;
		
		for(int i=0;i<t.Length;i++) {
			tBounds[i]=t[i].GetComponent<Renderer>().bounds;
			tSize[i]=tBounds[i].size;
			if (maxHeight<tSize[i].y) {
				maxHeight=tSize[i].y;
			}
			
			deltaCenterPosFromPosition[i]=t[i].position-tBounds[i].center;
			totalXLength+=tSize[i].x;
		}
		
		totalXLength+=xSpacing*(t.Length+1);
		
		// Pulled back by one spacing so the first item's left edge lands exactly on leftStartPos
		// after the loop adds xSpacing.
		leftStartPos-=xSpacing;

		float cumulatedX=0;

		for(int i=0;i<t.Length;i++) {
			t[i].position=new Vector3(leftStartPos+cumulatedX+xSpacing+tSize[i].x/2.0f,-currentLength-maxHeight/2.0f,0)+deltaCenterPosFromPosition[i];
			cumulatedX+=xSpacing+tSize[i].x;
			
			childT.Add(t[i]);
        }

		lastCurrentLength=currentLength;
		currentLength+=maxHeight;
		lastStartX=leftStartPos;
		
		if (totalXLength>widestX) {
			widestX=totalXLength;
		}
	}
	
	/// <summary>
	/// Wraps items into lines of maxNumOfItemPerLine, with spacing also used as the vertical gap.
	/// Full lines are centered; a shorter line is aligned to the first line's left edge.
	/// </summary>
	public static void AddGO(Transform[] t,float spacing,int maxNumOfItemPerLine) {
		if (t.Length<=maxNumOfItemPerLine) {
			AddGO(t,spacing);
			return;
		}
		
		AddGO(ArrayLib.Extract(t,0,maxNumOfItemPerLine),spacing);
		
		AddYSpace(spacing);
		
		// The first line's left edge, used to align a short final line.
		float startPos=lastStartX;
		
		for(int i=maxNumOfItemPerLine;i<t.Length;i+=maxNumOfItemPerLine) {
			Transform[] t2=ArrayLib.Extract(t,i,maxNumOfItemPerLine);
			
			// A chunk shorter than a full line is treated as the last line.
			if (t2.Length==maxNumOfItemPerLine) {				
				AddGO(t2,spacing);
				AddYSpace(spacing);
			} else {//last
				AddGOToLeft(t2,spacing,startPos);
				AddYSpace(spacing);
			}
		}
	}
	
	public static void AddYSpace(float length) {
		lastCurrentLength=currentLength;
		currentLength+=length;
	}
	
	/// <summary>
	/// Resets currentLength and widestX, but lastCurrentLength and lastStartX keep their values.
	/// </summary>
	public static void Clear() {
		// Like the other clears, this empties the child list, leaving the items where they are.
		childT.Clear();
		currentLength=0;
		widestX=0;
	}
	
	public static void Clear(Vector3 parentPos) {
		for(int i=0;i<childT.Count;i++) {
			// Moves each item by parentPos and up by half the stack height, centering the stack
			// vertically on parentPos.
			childT[i].position+=parentPos+new Vector3(0,currentLength/2.0f,0);
		}
		
		childT.Clear();
		
		currentLength=0;
		widestX=0;
	}
	
	public static GameObject tmpGO;
	public static Transform tmpT;
	public static BoxCollider tmpC;
	
	// autoSetContentSizeFitter: the block gets the collider sized to its content, which a dialog's
	// linear sub-view is measured by (PopUpDialog reads its Collider, else its Renderer).
	public static Transform GetResultAndClear(bool isAddCollider=false,float minWidth=0,float additionalHeight=0,float yOffSet=0,bool isUseOnTexture=false,bool disableRadioButton=false,bool autoSetContentSizeFitter=false) {
		// The parent sits at the stack's vertical middle, moved by yOffSet; children keep their
		// world positions when reparented.
		tmpGO=new GameObject();
		tmpT=tmpGO.transform;
		tmpT.position=new Vector3(0,-currentLength/2.0f+yOffSet,0);
		for(int i=0;i<childT.Count;i++) {
			childT[i].parent=tmpT;
		}
		
		if (isAddCollider || autoSetContentSizeFitter) {
			tmpC=tmpGO.AddComponent<BoxCollider>();
			
			// Width is at least minWidth; additionalHeight is added to the content height.
			tmpC.size=new Vector3(widestX<minWidth?minWidth:widestX,currentLength+additionalHeight,0);
		}
		
		// A radio button is always created, sized like the collider, placed at z 0.5 behind the
		// content, and only hidden when disableRadioButton is set.
		RadioButton bRadioButton=ResourcesManager.PrefabLoader.Load<RadioButton>(ResourcesManager.PrefabLoader.ID.RadioButton_Prefab);
		bRadioButton.size=new Vector2(widestX<minWidth?minWidth:widestX,currentLength+additionalHeight);
		bRadioButton.selected=isUseOnTexture;
		bRadioButton.transform.position=new Vector3(0,-currentLength/2.0f+yOffSet,0.5f);
		bRadioButton.transform.parent=tmpT;
		if (disableRadioButton) {
			bRadioButton.gameObject.SetActive(false);
		}
		
		// Resets the shared state so the next block starts at height 0.
		currentLength=0;
		widestX=0;
		childT.Clear();
		return tmpT;
	}
	
	public static TextContent AddText(string labelText,float characterSize=1.2f,float lineSpacing=1.1f,int eachLineLength=-1) {
		// Instantiates the dialog text prefab, styles it, sets the localized text and stacks it as
		// a centered row.
		GameObject aTempGObject=MonoBehaviour.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh) as GameObject;
		
		TextContent mTextContent=aTempGObject.GetComponent<TextContent>();
		
		mTextContent.textmesh.lineSpacing=lineSpacing;
		// Multiplies the prefab's own size, so 1 leaves it unchanged.
		mTextContent.textmesh.characterSize*=characterSize;
			
		if (eachLineLength>0) {
			mTextContent.lineLength=eachLineLength;
		}
			
		mTextContent.Text=Locale.t(labelText);

		AddGO(aTempGObject.transform);
		
		return mTextContent;
	}
	
	public static Transform GetResultAndClear(bool isAddCollider=false,float minWidth=0,float additionalHeight=0,float yOffSet=0,Texture backgroundTex=null) {
		tmpGO=new GameObject();
		tmpT=tmpGO.transform;
		tmpT.position=new Vector3(0,-currentLength/2.0f+yOffSet,0);
		for(int i=0;i<childT.Count;i++) {
			childT[i].parent=tmpT;
		}
		
		if (isAddCollider) {
			tmpC=tmpGO.AddComponent<BoxCollider>();
			
			tmpC.size=new Vector3(widestX<minWidth?minWidth:widestX,currentLength+additionalHeight,0);
		}
		
		// GUILib builds the border and exposes it as GUILibObject.tmpT, which is then placed at z
		// 0.5 behind the content and parented to the block.
		if (backgroundTex!=null) {
			GUILib.AddFlexibleBorder(0,0,(widestX<minWidth?minWidth:widestX)/4,(currentLength+additionalHeight)/6,backgroundTex);
			GUILibObject.tmpT.position=new Vector3(0,-currentLength/2.0f+yOffSet,0.5f);
			GUILibObject.tmpT.parent=tmpT;
		}
		
		
		currentLength=0;
		widestX=0;
		childT.Clear();
		return tmpT;
	}
	
	/// <summary>
	/// Same as the texture overload, but builds the border from a material and its UV set.
	/// </summary>
	public static Transform GetResultAndClear(bool isAddCollider,float minWidth,float additionalHeight,float yOffSet,Material backGroundMat,Vector2[] backGroundUV) {
		tmpGO=new GameObject();
		tmpT=tmpGO.transform;
		tmpT.position=new Vector3(0,-currentLength/2.0f+yOffSet,0);
		for(int i=0;i<childT.Count;i++) {
			childT[i].parent=tmpT;
		}
		
		if (isAddCollider) {
			tmpC=tmpGO.AddComponent<BoxCollider>();
			
			tmpC.size=new Vector3(widestX<minWidth?minWidth:widestX,currentLength+additionalHeight,0);
		}
		
		if (backGroundMat!=null) {
			
			GUILib.AddFlexibleBorder(0,0,(widestX<minWidth?minWidth:widestX)/4,(currentLength+additionalHeight)/6,backGroundMat,backGroundUV,0.25f,0.25f);
			GUILibObject.tmpT.position=new Vector3(0,-currentLength/2.0f+yOffSet,0.5f);
			GUILibObject.tmpT.parent=tmpT;
		}
		
		
		currentLength=0;
		widestX=0;
		childT.Clear();
		
		return tmpT;
	}
}
