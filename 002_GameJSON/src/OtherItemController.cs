/*
 * Animates a dropped labyrinth item. A SetUp variant picks the sprite, makes it transparent and
 * plays DropItem, and Update then applies the alpha field every frame. PickUpItem records the
 * loot, throws the dummy toward the item icon and hooks MoveUp into UpdateControl's event. MoveUp
 * shrinks the item and fades its shadow until it arrives, then unhooks itself; 0.75 seconds later
 * EndPickUpItem updates the counter, advances the labyrinth on the last item and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class OtherItemController : iMonoBehaviour
{
    public tk2dSprite item_TK2D;
    public Transform shadow_T;
    public Transform dummy_T;
    public Renderer shadow_R;
    public ParticleSystem starEffect_PS;
    /// <summary>
    /// Update copies this into the sprite's alpha each frame, overriding the zero alpha set in
    /// SetUp.
    /// </summary>
    public float alpha;
    public Vector3 dummyOPos;
    private Vector3 rotation;
    private int itemId;
	private int dragonId;
	private float moveY;

    public void SetUp(EnemyInstance enemyInstance, string spriteId = "")
    {
        this.itemId = enemyInstance.mData.itemId;

        // An empty spriteId falls back to the item's own sprite name.
        item_TK2D.spriteId = item_TK2D.GetSpriteIdByName(
			spriteId == string.Empty ? StoryItem.GetSpriteName(this.itemId) : spriteId 
		);
        item_TK2D.color = new Color(1, 1, 1, 0);
        animation.Play("DropItem");

		dragonId = 0;
    }
	
	public void SetUpById(EnemyInstance enemyInstance, int spriteId = -1)
    {
        this.itemId = enemyInstance.mData.itemId;

        item_TK2D.spriteId = item_TK2D.GetSpriteIdByName(
			StoryItem.GetSpriteName(spriteId == -1 ? this.itemId : spriteId)
		);
        item_TK2D.color = new Color(1, 1, 1, 0);
        animation.Play("DropItem");

		// Only sprite 501 carries the dragon id into the loot; every other sprite leaves it at 0.
		dragonId = (spriteId == 501)? enemyInstance.mData.mData.dragonId : 0;
    }

    public void SetUp(int itemId1, string spriteId = "")
    {
        this.itemId = itemId1;

        item_TK2D.spriteId = item_TK2D.GetSpriteIdByName(
			spriteId == string.Empty ? StoryItem.GetSpriteName(this.itemId) : spriteId 
		);
        item_TK2D.color = new Color(1, 1, 1, 0);
        animation.Play("DropItem");

		dragonId = 0;
    }

    public void SetDummyPos()
    {
        dummyOPos = dummy_T.position;
    }

    // Update is called once per frame
    void Update()
    {
        item_TK2D.color = new Color(1, 1, 1, this.alpha);
    }

    public void PickUpItem()
    {
        transform.position = new Vector3 (transform.position.x, transform.position.y, GUILib.getLayerZPos(0));
        // Angle in degrees from the dummy to just past the icon, made non-negative: equal rise and
        // run gives atan 45, times -1 is -45, and the flip makes it 45.
        rotation = new Vector3(0.0f, 0.0f, Mathf.Atan((Labyrinth.cardItemFinalPos.y + 0.1f - dummy_T.position.y) / (Labyrinth.cardItemFinalPos.x + 0.15f - dummy_T.position.x)) * -180 / 3.1415926f);
        if (rotation.z < 0.0f)
        {
            rotation = new Vector3(rotation.x, rotation.y, -rotation.z);
        }
		Loot loot = new Loot(Loot.Type.ITEM,this.itemId);
		loot.dragonId = dragonId; 
        Game.runtimeData.gamePlayLoot.Add(loot);
        MoveToICon();
        starEffect_PS.Play();
        // MoveUp stays subscribed until it detects arrival and unsubscribes itself.
        UpdateControl.myEvent += MoveUp;
    }

    IEnumerator WaitPickUpItemAnimation()
    {

        yield return new WaitForSeconds(0.75f);

        EndPickUpItem();
    }

    public void EndPickUpItem()
    {
        Labyrinth.totalGotItem++;
        Labyrinth.itemAmount_JText.text = "" + Labyrinth.totalGotItem;
        // When this is the last listed item, the labyrinth moves on, to the next battle zone while
        // walking or by a flag after a retry; otherwise only this item leaves the list.
        if (Labyrinth.itemArray.Count > 0)
        {
            if (Labyrinth.itemArray.Count == 1)
            {
                if (RestoreGameplay.gameState == RestoreGameplay.GameState.WALK)
                {
                    RestoreGameplay.useNewEnemy = true;
                    Labyrinth.instance.NextBattleZone(false);
                }
                else if (RestoreGameplay.gameState == RestoreGameplay.GameState.RETRY)
                {
                    Labyrinth.moveToNextWaveAfterRetry = true;
                }
                Labyrinth.itemArray.Clear();
            }
            else
            {
                Labyrinth.itemArray.Remove(this.gameObject);
            }
        }
        Destroy(this.gameObject);
    }

    public void MoveToICon()
    {
        PlayAudio();
        this.dummy_T.gameObject.AddComponent<ThrowToPoint>().Init(this.dummy_T.position, new Vector3(Labyrinth.cardItemFinalPos.x + 0.05f, Labyrinth.cardItemFinalPos.y + 0.04f, transform.position.z), 0.75f, -6.0f);
    }

    public void PlayAudio()
    {

		AudioController.sfx.Play( Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.pickUpCard), true, false);
    }

    void MoveUp()
    {
        moveY += Time.deltaTime * 15.0f;
        // Shadow alpha falls from 1 to 0 as moveY goes from 0 to 3, which takes 0.2 seconds at 15
        // per second.
        if (moveY / 3.0f < 1.0f)
        {
			shadow_R.material.color = new Color(0f, 0f, 0f, 1.0f - moveY / 3.0f);
        }
        else
        {
			shadow_R.material.color = new Color(0f, 0f, 0f, 0f);
        }
        if (dummy_T.position.x >= Labyrinth.cardItemFinalPos.x + 0.05f)
        {
            // The ratio is 1 at the start x, which needs SetDummyPos first, and it shrinks as x
            // nears the icon; blending with 0.1 gives, for example, 0.5 + 0.05 = 0.55.
            float tempFloat = (dummy_T.position.x - Labyrinth.cardItemFinalPos.x + 0.05f) / (dummyOPos.x - Labyrinth.cardItemFinalPos.x + 0.05f);
            tempFloat += 0.1f * (1.0f - tempFloat);
            dummy_T.localScale = new Vector3(tempFloat, tempFloat, tempFloat);
            starEffect_PS.startSize = 0.35f * tempFloat;
            starEffect_PS.transform.localScale = new Vector3(tempFloat, tempFloat, tempFloat);
        }

		// Arrival is judged on x alone. Once the dummy reaches the icon's x, it is hidden, the
		// stars stop, MoveUp is unhooked and EndPickUpItem is scheduled.
		if (dummy_T.position.x <= Labyrinth.cardItemFinalPos.x + 0.05f)
        {
			dummy_T.GetComponent<Renderer>().enabled = false;
            starEffect_PS.Stop();
            StartCoroutine(WaitPickUpItemAnimation());
            UpdateControl.myEvent -= MoveUp;
        }
    }
}
