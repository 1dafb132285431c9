/*
 * Cycles a label through a string array on a timer, activating the GameObject paired with the
 * current entry and offsetting the label by that entry's textOffset. Awake disables the component,
 * and InitText enables it only for a non-empty array, so InitText comes first. One entry can be
 * marked with SetRotateText. If that entry is wider than maxLength, it is drawn with a
 * Custom/PartialText material while shown, and the original shared material is restored for the
 * other entries.
 */
using UnityEngine;

public class SwapText : MonoBehaviour {
	private float timePassed;
	private int _textCounter=-1;
	private string[] _text;
	private GameObject[] _go;
	private Vector3[] _textOffset;
	private TextContent textContent;
	private float speed=3;
	private float _maxLength;
	
	private Material oriMat;
	private Material rotateTextMat;
	private Vector3 oriPos;
	private float rotateTextSpeed;
	private bool isGODisabled; 
	
	private int rotateTextIndex=-1;
	
	private Transform myT;
	private Renderer myR;
	void Awake(){
		enabled=false;
		myT=transform;
		// A TextContent must exist among the children; its renderer is cached for width and
		// material changes.
		textContent=gameObject.GetComponentInChildren<TextContent>();
		myR=textContent.renderer;
	}
	
	public void DisplayTextAtIndex(int index){
		if(_textCounter>=0 && _go[_textCounter]!=null){
			_go[_textCounter].SetActive(false);
		}
		// The counter is set one before index and the timer is forced past its limit, so the next
		// Update advances straight to index. Example: index 2 sets the counter to 1, and the next
		// tick shows entry 2. Negative speed makes that entry last 1.5 s, after which entries
		// switch back to 3 s.
		_textCounter=index-1;
		timePassed=100000000;
		speed=-1;
	}
	
	public void DisableGO(){
		isGODisabled=true;
		if(_textCounter>=0 && _go[_textCounter]!=null){
			_go[_textCounter].SetActive(false);
		}else{
			// Falls back to the first object when no entry has been shown yet.
			_go[0].SetActive(false);
		}
		myT.localPosition=oriPos;
	}
	
	public void EnableGO(){
		isGODisabled=false;
		if(_textCounter>=0 && _go[_textCounter]!=null){
			_go[_textCounter].SetActive(true);
			myT.localPosition=oriPos+_textOffset[_textCounter];
		}else{	
			_go[0].SetActive(true);
			myT.localPosition=oriPos+_textOffset[0];
		}
	}
	
	
	public void InitText(GameObject[] go, string[] text, Vector3[] textOffset){
		// _go and _textOffset are stored before the empty-text check, so DisableGO and EnableGO
		// still work without text. oriPos is captured before the offset is added. Entry 0 appears
		// at once, and the first tick re-selects index 0.
		for(int a=1; a<go.Length; a++) go[a].SetActive(false);
		_go=go;
		_textOffset=textOffset;
		
		if(text!=null && text.Length>0){
			enabled=true;
		}else{
			enabled=false;
			return;
		}
		
		_text=text;
		_textCounter=-1;
		timePassed=0;
		textContent.Text=text[0];
		oriPos=myT.localPosition;
		myT.localPosition+=_textOffset[0];
		myT.position+=new Vector3(-_maxLength/2,0,0);
	}
	
	public void ReStart(){
		timePassed=0;
		textContent.Text=_text[0];
	}
	
	public void SetText(string[] text){
		_text=text;
		if(_textCounter!=-1){
			textContent.Text=_text[_textCounter];
			textContent.Commit();
		}
	}
	
	public void SetRotateText(int index, float maxLength){
		// Only the first call has any effect. Width comes from the renderer bounds after the text
		// is set. If the text fits, rotateTextSpeed stays 0 and Update never swaps materials.
		if(rotateTextIndex!=-1) return;
		rotateTextIndex=index;
		_maxLength=maxLength;
		textContent.textmesh.anchor=TextAnchor.MiddleLeft;
		oriPos=myT.localPosition;
		textContent.Text=_text[index];
		float len=myR.bounds.size.x;
		
		if(_maxLength<len+0.01f){
			oriMat=myR.sharedMaterial;
			// oriMat keeps the shared material, while myR.material gives this renderer its own
			// copy to re-shade.
			rotateTextMat=myR.material;
			rotateTextMat.shader=Shader.Find("Custom/PartialText");
			rotateTextMat.SetFloat("_AllowedXValue",_maxLength);
			rotateTextMat.SetFloat("_ObjectXValue",myT.parent.position.x-_maxLength/2);
			myR.material=rotateTextMat;
			rotateTextSpeed=(len-_maxLength)/(speed*0.6f);
		}
		// Forces an advance on the next Update.
		timePassed=1000;
	}
	
	void Update(){		
		timePassed+=Time.deltaTime;
		// Each tick hides the current object, advances with wraparound to 0, shows the next object
		// unless disabled, and sets its text.
		if(timePassed>speed){
			timePassed=0;
			if(speed<0){
				speed=1.5f;
			}else{
				speed=3;
			}

			if(_textCounter>=0 && _go[_textCounter]!=null)
				_go[_textCounter].SetActive(false);
			_textCounter++;
			
			if(_textCounter>=_text.Length){
				_textCounter=0;
			}
			
			if(!isGODisabled && _go[_textCounter]!=null)
				_go[_textCounter].SetActive(true);
			
			textContent.Text=_text[_textCounter];
			
			
			
			//RotateText
			if(_textCounter==rotateTextIndex){
				if(rotateTextSpeed!=0) myR.material=rotateTextMat;
				textContent.textmesh.anchor=TextAnchor.MiddleLeft;
				
				
				if(isGODisabled){
					myT.localPosition=oriPos;
				}else{
					myT.localPosition=oriPos+_textOffset[_textCounter];
				}
				myT.position+=new Vector3(-_maxLength/2,0,0);
			}else{
				if(rotateTextSpeed!=0) myR.sharedMaterial=oriMat;
				
				if(isGODisabled){
					myT.localPosition=oriPos;
				}else{
					myT.localPosition=oriPos+_textOffset[_textCounter];
				}
				textContent.textmesh.anchor=TextAnchor.MiddleCenter;
				
			}
			//RotateText END
		}
	}
}
