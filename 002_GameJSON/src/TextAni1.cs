using UnityEngine;

/// <summary>
/// The combo counter text of the gameplay board: it keeps the stored, shown and counted combo
/// numbers and the party-mode bonus line. instanse is the one on the board.
/// </summary>
public class TextAni1 : MonoBehaviour
{
	public static TextAni1 instanse;

	public int storeCombo;
	public int comboNum;
	public int comboCount;
	public float bonus;
	public TextMesh bonusText;

	void Awake()
	{
		instanse = this;
	}

	void OnDestroy()
	{
		if (instanse == this) instanse = null;
	}

	public void UpdateBonusDisplayText(float bonus)
	{
		this.bonus = bonus;
		if (bonusText != null)
		{
			bonusText.text = "+" + bonus.ToString("0.##");
		}
	}
}
