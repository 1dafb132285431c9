/*
 * Shows one answer option of a question as a radio-style row. Setup parses the option string,
 * sizes the row, shows vote percentages once results exist, marks the option already submitted and
 * colours correct answers. It then forwards taps to onButtonPress. SetSelected changes the radio
 * sprite, but after a submission, a published result or Expired it only acts when forced.
 */
using UnityEngine;

public class QuestionItem_Prefab : Button {
	public BoxCollider itemCollider;
	
	public tk2dSlicedSprite bg_sprite;
	
	public TextContent votesLabel_TC;
	
	public TextContent votesValue_TC;
	public tk2dSlicedSprite votesBgSpr;
	
	public TextContent optionMessage_TC;
	
	/// <summary>
	/// Starts at -1 until Setup parses an id.
	/// </summary>
	public int optionId = -1;
	
	public Button button;
	
	public System.Action<QuestionItem_Prefab> onButtonPress;
	
	public float itemHeight;
	
	private bool _submitedOrEnded	=	false;
	
	private bool _isSelected = false;
	
	public void Setup(GameJSON.Question question, string option, float itemHeight) {
		this.itemHeight				 = itemHeight;
		
		// Height drives the layout. With itemHeight 120 the background is 120 tall, the collider
		// is centred at y -60 with height 120, and the message sits at y -60, so the row hangs
		// below its pivot.
		this.bg_sprite.dimensions	 = new Vector2(this.bg_sprite.dimensions.x, itemHeight);
		
		this.itemCollider.center	 = new Vector3(this.itemCollider.center.x, -itemHeight/2.0f, 0);
		this.itemCollider.size		 = new Vector3(this.itemCollider.size.x, itemHeight, 0);
		this.optionMessage_TC.localPositionY = -itemHeight/2.0f;
		
		votesLabel_TC.Text			 = string.Empty;
		// Option format is id|message|percent; missing parts leave the message empty and the
		// percent "0".
		string[] splitOption		 = option.Split('|');
		string optionMsg			 = string.Empty;
		string optionPercent		 = "0";
		if (splitOption != null) {
			if (splitOption.Length >= 1) {
				this.optionId		 = MParser.ParseToInt(ref splitOption[0],-1);
			}
			if (splitOption.Length >= 2) {
				optionMsg			 = splitOption[1];
			}
			if (splitOption.Length >= 3) {
				optionPercent		 = splitOption[2];
			}
		}
		votesValue_TC.Text			 = string.Empty;
		this.optionMessage_TC.textmesh.characterSize *= 1f;
		
		optionMessage_TC.Text		 = optionMsg;
		int voteMax = 0;
		// Percentages show only once question.answer is not "-1"; percent must be an integer
		// string or int.Parse throws.
		if (question.answer != "-1" && int.Parse(optionPercent) >= 0) {
			this.votesBgSpr.gameObject.SetActive(true);
			votesValue_TC.Text			 = optionPercent +"%";
			votesLabel_TC.Text = Locale.t("LABEL_1698");
			if(itemHeight > 100){
				votesBgSpr.transform.localPosition = new Vector3 (votesBgSpr.transform.localPosition.x, -100, votesBgSpr.transform.localPosition.z);
			}
			// voteMax is the highest third field across all options, so every option tied at the
			// top is drawn yellow.
			for (int i = 0; i < question.options.Length; i++) {
				var optionLine = question.options[i].Split('|');
				if (optionLine.Length >= 3) {
					voteMax = Mathf.Max(int.Parse (optionLine[2]) , voteMax);
				}
			}
			if(int.Parse(optionPercent) == voteMax) {
				votesValue_TC.color = Color.yellow;
				votesLabel_TC.color = Color.yellow;
				votesValue_TC.textmesh.color = Color.yellow;
				votesLabel_TC.textmesh.color = Color.yellow;
			} else {
				votesValue_TC.color = Color.white;
				votesLabel_TC.color = Color.white;
				votesValue_TC.textmesh.color = Color.white;
				votesLabel_TC.textmesh.color = Color.white;
			}
		} else{
			this.votesBgSpr.gameObject.SetActive(false);
		}
		// Action / Event registeration
		// submitted
		if (question.selectedOption > 0) {
			_submitedOrEnded = true;
			if (question.selectedOption == optionId) {
				SetSelected(true, true);
			} else {
				SetSelected(false, true);
				this.optionMessage_TC.textmesh.color	= new Color(127.0f/255.0f, 127.0f/255.0f, 127.0f/255.0f);
			}
		}
		else {
			bg_sprite.SetSprite("radioButton");
		}
		// has Results
		if (question.answer != "-1") {
			_submitedOrEnded = true;
			// answer holds comma-separated ids, so "2,4" colours options 2 and 4 green and greys
			// the rest.
			string[] answerArray = question.answer.Split(',');
			int[] answerIds = new int[answerArray.Length];
			for (int i = 0; i < answerArray.Length; i++) {
				answerIds[i] = int.Parse(answerArray[i]);
			}
			
			if (answerIds.Contains<int>(optionId)) {
				this.optionMessage_TC.textmesh.color	= new Color(25.0f/255.0f, 255.0f/255.0f, 25.0f/255.0f);
			} else {
				this.optionMessage_TC.textmesh.color	= new Color(127.0f/255.0f, 127.0f/255.0f, 127.0f/255.0f);
			}

		}

		this.button.onTap			 = delegate() {
			if (onButtonPress != null) {
				onButtonPress(this);
			}
		};
			
	}
	
	public void Expired() {
		_submitedOrEnded = true;
	}
	
	public bool isSelected {
		get {
			return _isSelected;	
		}
	}
	public void SetSelected(bool isSelected = false, bool force = false) {
		// Once submitted or ended, non-forced calls return without change.
		if (_submitedOrEnded && !force) {
			return;	
		}
		
		if (isSelected) {
			bg_sprite.SetSprite("radioButtonSelected");
					
			_isSelected = true;
		} else {
			bg_sprite.SetSprite("radioButton");
			
			_isSelected = false;
		}
	}
	

}
