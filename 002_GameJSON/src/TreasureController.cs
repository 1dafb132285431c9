/*
 * Plays a treasure chest's opening and then removes it: PickUpItem opens the chest, shows the
 * money amount and runs two coroutines, one flipping the open mesh through three texture frames
 * and one that pays out the money and finally calls EndPickUpItem. EndPickUpItem updates
 * Labyrinth's item list, may move on to the next battle, and destroys the chest. The static
 * instance points at the chest that woke most recently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureController : MonoBehaviour
{
	public GameObject treasure_GO;
	public Animation treasure_Animation;
	public GameObject text_GO;
	public Transform treasureParent_T;

	public Renderer Open_R;
	public Renderer Close_R;

	public int money;

	public static TreasureController instance;
	public Vector3 oPos;

	int randomtype;

	public GamePlay gamePlay = GamePlay.getInstance();

	void Awake()
	{
		treasure_Animation = treasure_GO.GetComponent<Animation>();

		// Shows the first third of a texture split into three frames across u; Frame1 later moves
		// to the second and third thirds.
		Open_R.gameObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[]
		{new Vector2(0, 0), new Vector2(0.33333334f, 0), new Vector2(0, 1), new Vector2(0.33333334f, 1)};

		instance = this;
	}

	public void ChangeToClose()
	{
		treasure_Animation.Play("Treasure_Idle");
	}

	public void ChangeToOpen()
	{
		treasure_Animation.Play("Treasure_Open");
	}

	public void PickUpItem ()
	{
		ChangeToOpen();

		text_GO.GetComponent<Renderer>().enabled = true;
		JText jtext = text_GO.GetComponent<JText>();
		jtext.letterHalfHeight = 0.2f;
		jtext.fixedColor = JColor.Yellow;
		jtext.text = money.ToString();

		StartCoroutine(Frame1());

		StartCoroutine(WaitPickUpItemAnimation());
	}

	IEnumerator WaitPickUpItemAnimation()
	{
		yield return new WaitForSeconds(0.3f);

		// Money particles spawn 1.25 units below the parent, 0.3 s in, as Frame1 reaches its third
		// frame.
		Instantiate(BriviriaParticleBank.instance.Money_PS2,
  new Vector3(treasureParent_T.position.x, treasureParent_T.position.y - 1.25f, treasureParent_T.position.z), Quaternion.Euler(treasureParent_T.eulerAngles));

		Labyrinth.totalGotMoney += money;
		Labyrinth.instance.PickUpMoney();

		yield return new WaitForSeconds(0.2f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropTreasureBox), true, false);

		yield return CoroutineControl.wait1;

		EndPickUpItem();
	}

	public void EndPickUpItem()
	{
		//아이템 배열 비움
		if (Labyrinth.itemArray.Count > 0)
		{
			// When one item remains it is taken to be this chest: the list is cleared and, in a
			// normal battle, the next zone starts at once, while after a retry only a flag is set.
			if (Labyrinth.itemArray.Count == 1)
			{
				if (RestoreGameplay.gameState == Gamestate.BATTLE)
				{
					//보물상자를 다 열었으니 몬스터 윗면 교체후 생성 다른존재는 계속 있을 수 있으니..
					RestoreGameplay.useNewEnemy = true;
					Labyrinth.instance.NextBattleZone(false);
				}
				else if (RestoreGameplay.gameState == Gamestate.RETRY_BATTLE)
				{
					Labyrinth.moveToNextWaveAfterRetry = true;
				}

				//배열 비우기
				Labyrinth.itemArray.Clear();
			}
			else
			{
				//배열에서 보물상자만 제거
				Labyrinth.itemArray.Remove(gameObject);
			}
		}

		//자기 삭제
		Destroy(gameObject);
	}

	IEnumerator Frame1()
	{
		yield return new WaitForSeconds(0.25f);
		Open_R.gameObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[]
		{new Vector2(0.33333334f, 0), new Vector2(0.6666667f, 0), new Vector2(0.33333334f, 1), new Vector2(0.6666667f, 1)};
		yield return new WaitForSeconds(0.05f);
		Open_R.gameObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[]
		{new Vector2(0.6666667f, 0), new Vector2(1, 0), new Vector2(0.6666667f, 1), new Vector2(1, 1)};
	}

	public void SaveTreasureForDisplay()
	{
		// Position is stored as fixed-point integers by multiplying by 1000000 and truncating, so
		// x 1.5 becomes 1500000.
		Lib.Save(new Int4((int)(oPos.x * 1000000), (int)(oPos.y * 1000000), GUILib.getLayerZPos(LayerType.TREASUREDENDRISK), money), 
		         "Treasure", 1);
	}
}
