/*
 * Shows a running total for each element picked in a multiple selection. The instance is set in
 * Awake, which also hides the panel. Init stores the title and the per-tap amounts, UpdateInfo is
 * called per tap, and ResetThis destroys every counter and hides the panel again. Counters are
 * kept in infoArr by element id and laid out in two rows of up to three.
 */
using UnityEngine;

public class GamePlaySelectElement_MultipleInfo : MonoBehaviour
{
	private static GamePlaySelectElement_MultipleInfo _instance;
	public static GamePlaySelectElement_MultipleInfo instance
	{
		get		{	return _instance;	}
	}
	
	private GamePlaySelectElement_MultipleInfo_UI[]  infoArr = new GamePlaySelectElement_MultipleInfo_UI[7];
	private GameObject 	infoPrefab;
	private int 		numOfUniqueElementSelected;
	
	public Transform    selectedElementInfoT;
	public TextContent	title_TC;
	
	private OBDEZA.MIntArray _displayNumberForEachTap;
	
	public void Awake()
	{
		_instance = this;
		
		gameObject.SetActive(false);
		infoPrefab = Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectMultipleElement_InfoUI_Prefab") as GameObject;
	}
	
	public void ResetThis()
	{
		gameObject.SetActive(false);
		for(int i = 0; i < infoArr.Length; i ++)
		{
			if(infoArr[i] != null)
			{
				Destroy(infoArr[i].gameObject);
				infoArr[i] = null;
			}
			numOfUniqueElementSelected = 0;
		}
	}

	public void Init(string titleLabel, OBDEZA.MIntArray displayNumberForEachTap)
	{
		title_TC.Text = titleLabel;
		numOfUniqueElementSelected = 0;
		_displayNumberForEachTap = displayNumberForEachTap;
	}
	
	public void UpdateInfo(int element, int selectedCount)
	{
		int addAmount = 0;
		// selectedCount is 1-based. With no table each tap adds 1; otherwise tap n adds
		// table[n-1], and taps past its end add 0 and return early: with {2, 3} the taps add 2,
		// then 3, then nothing.
		if(_displayNumberForEachTap == null)
		{
			addAmount = 1;
		}
		else if(selectedCount - 1 >= _displayNumberForEachTap.Length)
		{
			addAmount = 0;
		}
		else
		{
			addAmount = _displayNumberForEachTap[selectedCount - 1];
		}
		
		if(addAmount == 0)
		{
			return;
		}
		
		if(numOfUniqueElementSelected == 0)
		{
			gameObject.SetActive(true);
		}
		
		if(infoArr[element] != null)
		{
			infoArr[element].Set(addAmount);
		}
		else
		{
			GamePlaySelectElement_MultipleInfo_UI tmpInfo = ((GameObject)Instantiate(infoPrefab)).GetComponent<GamePlaySelectElement_MultipleInfo_UI>();
			tmpInfo.Init(element, addAmount, selectedElementInfoT);
			infoArr[element] = tmpInfo;
			tmpInfo.transform.parent = selectedElementInfoT;
			tmpInfo.transform.localPosition = Vector3.zero;
			numOfUniqueElementSelected++;		
		}

		//3 of the type
		float intervalSize = 0f;
		// The offset centres the row: three counters sit at x -1, 0 and 1, two at -0.5 and 0.5,
		// and one at 0.
		if(numOfUniqueElementSelected >= 3)
		{
			intervalSize = -1f;
		}
		else if(numOfUniqueElementSelected == 2)
		{
			intervalSize = -0.5f;
		}
		int headIndex = 0;
		for(int i = 0, count = 0; i < numOfUniqueElementSelected && count < 3; i ++)
		{
			// The scan resumes after headIndex and starts at slot 1, so slot 0 is never placed;
			// the second row continues from where the first stopped.
			for(int j = headIndex + 1; j < infoArr.Length; j ++)
			{
				if(infoArr[j] != null)
				{
					infoArr[j].transform.localPosition = new Vector3(intervalSize + i, 0f, 0f);
					headIndex = j;
					count ++;
					break;
				}
			}
		}

		//3 of the type (part 2)
		intervalSize = 0f;
		if(numOfUniqueElementSelected - 3 >= 3)
		{
			intervalSize = -1f;
		}
		else if(numOfUniqueElementSelected - 3 == 2)
		{
			intervalSize = -0.5f;
		}
		for(int i = 0, count = 0; i < numOfUniqueElementSelected - 3 && count <= 3; i ++)
		{
			for(int j = headIndex + 1; j < infoArr.Length; j ++)
			{
				if(infoArr[j] != null)
				{
					// The second row sits 0.37 lower and is centred the same way by the number of
					// counters beyond three.
					infoArr[j].transform.localPosition = new Vector3(intervalSize + i, -0.37f, 0f);
					headIndex = j;
					count ++;
					break;
				}
			}
		}
	}
}
