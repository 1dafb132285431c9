/*
 * Shows the essence slots of the selected rune as a vertical column and slides them in and out.
 * Setup destroys any slot objects left from before and creates one per slot type, up to the
 * array's length. Each slot is set up as filled or as empty, depending on whether the rune lists a
 * positive essence id for it. OnEnter and OnExit stop running tweens, snap the slots to one edge
 * and tween them to the other with a stagger, and report 0.3 seconds as the transition time.
 */
using UnityEngine;

public class Rune_Embed_View : View
{
    public GameObject container;
    public EssenceEmbedSlot[] essenceEmbedSlots;

    private Rune rune;
    public float startPositionX;  // 进场初始位置
    public float targetPositionX; // 目标位置

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_195");

        rune = Game.runtimeData.selectedToBeEmbedRune;

        // Leftover slots are destroyed first so that entering the screen again doesn't stack
        // duplicates.
        for (int i = 0; i < essenceEmbedSlots.Length; i++)
        {
            if (essenceEmbedSlots[i] != null)
            {
                Object.Destroy(essenceEmbedSlots[i].gameObject);
                essenceEmbedSlots[i] = null;
            }
        }

        for (int i = 0; i < rune.essenceSlotTypes.Count; i++)
        {
            // Slot types beyond the length of the essenceEmbedSlots array get no slot.
            if (i < essenceEmbedSlots.Length)
            {
                essenceEmbedSlots[i] = EssenceEmbedSlot.Create();
                int essenceId = 0;
                // A slot counts as filled only when the rune's essence entry exists and has a
                // positive id.
                if (rune != null && rune.listOfRuneEssence != null && rune.listOfRuneEssence[i] != null && rune.listOfRuneEssence[i].runeEssenceId > 0)
                {
                    essenceId = rune.listOfRuneEssence[i].runeEssenceId;
                }

                if (essenceId > 0)
                {
                    essenceEmbedSlots[i].Setup(i, essenceId, rune.essenceSlotTypes[i],
                        delegate
                        {
                        }
                    );
                }
                else
                {
                    essenceEmbedSlots[i].SetupEmpty(i, rune.essenceSlotTypes[i]);
                }

                essenceEmbedSlots[i].transform.parent = container.transform;
                // Slots sit 130 units apart going down, so slot 2 is at y -260.
                essenceEmbedSlots[i].transform.localPosition = new Vector3(0, -130 * i, 0);
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base.
    /// </summary>
    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
    }

    public override void BackPressed()
    {
        base.BackPressed();
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Back leads to the rune tab list.
        ViewController.SwitchView(ViewIndex.RUNES_TAB_LIST);
    }

    /// <summary>
    /// Adds nothing to the base.
    /// </summary>
    public override bool ShouldExitScene()
    {
        return base.ShouldExitScene();
    }

    public override float OnEnter()
    {
        base.OnEnter();

        for (int i = 0; i < essenceEmbedSlots.Length; i++)
        {
            if (essenceEmbedSlots[i] != null)
            {
                // Stopping the old tween and snapping to startPositionX makes an interrupted
                // transition start over from the edge.
                iTween.Stop(essenceEmbedSlots[i].gameObject);
                essenceEmbedSlots[i].transform.localPosition = new Vector3(startPositionX, essenceEmbedSlots[i].transform.localPosition.y,
                    essenceEmbedSlots[i].transform.localPosition.z);

                // Each slot starts 0.04 s after the one above it, so slot 3 waits 0.12 s. The
                // returned 0.3 covers only the first slot; the last one ends 0.04 × (count − 1) s
                // later.
                iTween.MoveTo(essenceEmbedSlots[i].gameObject, iTween.Hash(
                    "delay", 0.04f * i,
                    "x", targetPositionX,
                    "islocal", true,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutCubic));
            }
        }

        return 0.3f;
    }

    public override float OnExit()
    {
        base.OnExit();

        for (int i = 0; i < essenceEmbedSlots.Length; i++)
        {
            if (essenceEmbedSlots[i] != null)
            {
                // Mirror of OnEnter: snap to targetPositionX, then slide back to startPositionX
                // with the same stagger.
                iTween.Stop(essenceEmbedSlots[i].gameObject);
                essenceEmbedSlots[i].transform.localPosition = new Vector3(targetPositionX, essenceEmbedSlots[i].transform.localPosition.y,
                    essenceEmbedSlots[i].transform.localPosition.z);

                iTween.MoveTo(essenceEmbedSlots[i].gameObject, iTween.Hash(
                    "delay", 0.04f * i,
                    "x", startPositionX,
                    "islocal", true,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutCubic));
            }
        }

        return 0.3f;
    }
}
