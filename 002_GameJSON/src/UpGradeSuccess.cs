/*
 * At start, picks the result text sprite and the success sound from monsterUpgradeBonus. It also
 * shows one extra glow sprite per bonus level, using the same sprite as the text.
 */
using UnityEngine;

public class UpGradeSuccess : MonoBehaviour
{
	public tk2dSpriteCollectionData collectionT1;

	public tk2dSpriteCollectionData collectionT2;

	public GameObject[] Grow_GO;

	public GameObject Text_GO;

	private void Start()
	{
		// Bonuses 0 to 2 use collectionT1 and 3 uses collectionT2; any other value leaves the text
		// unchanged and plays no sound.
		int monsterUpgradeBonus = Game.runtimeData.monsterUpgradeBonus;
		switch (monsterUpgradeBonus)
		{
		case 0:
			Text_GO.GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Great");
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_SUCCESS);
			break;
		case 1:
			Text_GO.GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Brilliant");
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_HUGE_SUCCESS);
			break;
		case 2:
			Text_GO.GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Perfect");
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_BIG_SUCCESS);
			break;
		case 3:
			Text_GO.GetComponent<tk2dSprite>().SetSprite(collectionT2, "Upgrade_Divin");
			AudioController.sfx.Play(TOS.SfxId.MONSTER_UPGRADE_BIG_SUCCESS);
			break;
		}
		for (int i = 0; i < 3; i++)
		{
			// Glow slot i is shown when i + 1 <= bonus: bonus 0 shows none, bonus 2 shows slots 0
			// and 1, and bonus 3 shows all three.
			if (i + 1 <= monsterUpgradeBonus)
			{
				Grow_GO[i].GetComponent<Renderer>().enabled = true;
				switch (monsterUpgradeBonus)
				{
				case 0:
					Grow_GO[i].GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Great");
					break;
				case 1:
					Grow_GO[i].GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Brilliant");
					break;
				case 2:
					Grow_GO[i].GetComponent<tk2dSprite>().SetSprite(collectionT1, "Upgrade_Perfect");
					break;
				case 3:
					Grow_GO[i].GetComponent<tk2dSprite>().SetSprite(collectionT2, "Upgrade_Divin");
					break;
				}
			}
		}
	}
}
