/*
 * Active skill that clears board indices 12 to 17, the third row on a six-wide board, with
 * staggered effects, then refills the row and drops gems. Activate disables GUI buttons and starts
 * Activate2, which works through each erasable gem 0.2 seconds apart. For each one it starts
 * DestoryPuzzle, plays that element's break effect and launches particles. StartMoveGemDown then
 * gives the hidden gems random elements, re-enables the buttons, saves and calls
 * Puzzle.MoveGemDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EraseMiddleRowAndAddDamage : ActiveSkill
{
    private GameObject[] puzzleEffect;

    public EraseMiddleRowAndAddDamage() {
        // Indexed directly by gem element 1 to 6; slot 0 stays null.
        puzzleEffect = new GameObject[7];
        puzzleEffect[1] = Resources.Load("WaterBreakSkillEffect") as GameObject;
        puzzleEffect[2] = Resources.Load("FireBreakSkillEffect") as GameObject;
        puzzleEffect[3] = Resources.Load("EarthBreakSkillEffect") as GameObject;
        puzzleEffect[4] = Resources.Load("LightBreakSkillEffect") as GameObject;
        puzzleEffect[5] = Resources.Load("DarkBreakSkillEffect") as GameObject;
        puzzleEffect[6] = Resources.Load("LifeBreakSkillEffect") as GameObject;
    }

    public override bool CheckCanUse()
    {
        // Usable as soon as one gem in indices 12 to 17 can be erased.
        for (int i = 12; i < 18; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse) {
                return true;
            }
        }
        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze), true, false);
        GUILibObject.DisableGUIButton();
        CoroutineControl.instance.StartCoroutine(Activate2());
    }

    IEnumerator Activate2() {
        for (int i = 12; i < 18; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isTrue)
            {
                continue;
            }
            CoroutineControl.instance.StartCoroutine(DestoryPuzzle(i));

            Object.Destroy(
            GameObject.Instantiate(
                puzzleEffect[Puzzle.protectedInstance.puzzleGems[i].element], 
                Puzzle.protectedInstance.puzzleGems[i].myT.position + new Vector3(0, 0, -1), 
                Quaternion.identity),
            0.5f);

            // The wait sits inside the loop, so gems are handled one after another; the element
            // read afterwards is still the gem's own, since only StartMoveGemDown changes it.
            yield return new WaitForSeconds(0.2f);
            int element = Puzzle.instance.puzzleGems[i].element;
            // Element 6 also sends a heart toward the HP bar carrying PlayerData.mFinalHeal; every
            // player monster of the gem's element gets a charge particle.
            if (element == 6)
            {
                BriviriaParticleBank.instance.GetMagicBall(element).InitEatHeart(Labyrinth.newHPBar.heartIconT.position, Puzzle.instance.puzzleGems[i].myT.position, PlayerData.mFinalHeal);
            }
            for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
            {
                if (Labyrinth.LevelPlayerMonster[j].mData.mElement == element)
                {
                    BriviriaParticleBank.instance.GetMagicBall(element).InitChargePlayer(Labyrinth.LevelPlayerMonster[j].myT.position, Puzzle.instance.puzzleGems[i].myT.position, 1f, Labyrinth.LevelPlayerMonster[j]);
                }
            }
        }
        ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
    }

    IEnumerator DestoryPuzzle (int i){
        yield return new WaitForSeconds(0.2f);
        // Hides the gem and marks it for removal without destroying its object, so
        // StartMoveGemDown can reuse it; icons and statuses are cleared only when present.
        Puzzle.protectedInstance.puzzleGems[i].myR.enabled = false;
        Puzzle.protectedInstance.puzzleGems[i].markedForRemoval = true;
        foreach (Transform child in Puzzle.protectedInstance.puzzleGems[i].myGO.transform)
        {
            if (child != null)
            {
                child.gameObject.SetActive(false);
            }
        }
        if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon() || Puzzle.protectedInstance.puzzleGems[i].gemStatus.Count > 0)
        {
            Puzzle.protectedInstance.puzzleGems[i].DestroyAllAppendIcon();
            Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
        }
    }

    IEnumerator StartMoveGemDown() {
        yield return new WaitForSeconds(0.5f);
        for (int i = 12; i < 18; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isTrue)
            {
                continue;
            }
            // Skips the same unerasable gems as Activate2, so only the hidden ones get a new
            // random element and their renderer back.
            Puzzle.protectedInstance.puzzleGems[i].changeRandomElement(8, -1, -1, null, null, true, null);
            Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
        }
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButton(1f));
        // The save captures the refilled row before MoveGemDown starts.
        RestoreGameplay.SaveGame(false);
        MovePuzzleGem.checkDetectWhenFinish = false;
        Puzzle.MoveGemDown();
    }
}
