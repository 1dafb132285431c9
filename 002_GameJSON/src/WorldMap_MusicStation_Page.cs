/*
 * Fills one zone page of the music station. Each slot shows one monster from that zone's list:
 * dark when not collected, and full with a glow when collected. A collected monster can also get a
 * NEW icon and opens a card view on long tap. The chest unlocks only when the number of collected
 * slots equals the number of note sprites. The page reads the shared Popup.musicNoteList for
 * sprite names, and RemoveNewNotes clears the NEW flags for the same slots that Setup fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldMap_MusicStation_Page : MonoBehaviour
{
    public int zoneID;
    private bool isAllOpen = true;

    public TextContent zoneNameTxt;

    public tk2dSprite linesSpr;
    public ParticleSystem linePS;

    public tk2dSprite chestSpr;
    public GameObject chestLight;
    public tk2dSprite chestCoverSpr;
    public Button chestBtn;

    public tk2dSprite[] musicNoteList;
    public Button[] musicNoteBtnList;
    public GameObject[] outerGlowList;
    public GameObject[] innerGlowList;

	public GameObject iconNew_Prefab;

    public void Setup()
    {
        zoneNameTxt.Text = Locale.t("ZONE_" + zoneID);

        ParticleSystem.MainModule psMain = linePS.main;
        ParticleSystem.MinMaxCurve mainX = psMain.startSizeX;
        ParticleSystem.MinMaxCurve mainY = psMain.startSizeY;

        // Both axes are scaled by the parent's lossy x scale. For example, a constant of 10 under
        // a parent scale of 0.5 becomes 5 on each axis.
        mainX.constant *= linePS.transform.parent.lossyScale.x;
        mainY.constant *= linePS.transform.parent.lossyScale.x;

        // MinMaxCurve is a struct, so the edited copies have to be assigned back or the new sizes
        // are lost.
        psMain.startSizeX = mainX;
        psMain.startSizeY = mainY;

        int findCount = 0;
        if (Game.runtimeData.zoneObtainMonsters.ContainsKey(zoneID))
        {
            List<int> zoneMonsters = Game.runtimeData.zoneObtainMonsters[zoneID];
            // The loop stops at the shorter of the slot array and the zone's monster list. Extra
            // monsters are not shown, and extra slots stay in their prefab state.
            for (int i = 0; i < musicNoteList.Length && i < zoneMonsters.Count; ++i)
            {
                int musicId = zoneMonsters[i];
                musicNoteList[i].gameObject.SetActive(true);
                // The monster id minus 8046 indexes the shared 20-entry name list, so ids must lie
                // in 8046..8065. For example, id 8047 gives the sprite "B-dark".
                musicNoteList[i].SetSprite(WorldMap_MusicStation_Popup.musicNoteList[musicId-8046]+"-dark");

                // musicId is declared inside the loop body, so each tap handler keeps its own id.
                // Uncollected slots get only this handler.
                musicNoteBtnList[i].onTap = () =>
                {
                    var builder = new DialogBuilder();
                    Owl.Create(false);
                    var desc = Locale.t("LABEL_1601", "@zone", Locale.t("ZONE_"+zoneID), "@id", Locale.t("MONSTER_"+musicId));
                    builder.SetMessage(desc, 0, 0);
                    builder.AddButton(string.Empty, () =>
                    {
                        Owl.instance.Kill();
                    });
                    
                    builder.Show();
                };

                // For a collected monster, the slot switches to the full sprite and adds to
                // findCount, which later decides whether the chest opens.
                if (Game.runtimeData.user.collectedMonsterIds.Contains(musicId))
                {
                    outerGlowList[i].gameObject.SetActive(true);

                    musicNoteList[i].SetSprite(WorldMap_MusicStation_Popup.musicNoteList[musicId-8046]);
                    ++ findCount;

					// 显示NEW图标
					if(Game.runtimeData.HaveNewCardList(musicId))
					{
						// Each Setup call creates a new icon under the note, placed at (90, -30,
						// 10) in the note's local space.
						GameObject cardLabel = (GameObject)GameObject.Instantiate(iconNew_Prefab);
						cardLabel.transform.parent = musicNoteList[i].transform;
						cardLabel.transform.localScale = Vector3.one;

						cardLabel.transform.localPosition = new Vector3(90,-30,10);
					}
					
					// The button is copied into a local because the loop variable i is shared by
					// all iterations. A lambda that used musicNoteBtnList[i] would see the final
					// value of i.
					Button btn =  musicNoteBtnList[i];
                    musicNoteBtnList[i].onLongTap = () =>
                    {
                        CardViewController.PopUp(new Card(musicId), btn, () =>
                        {
                        });
                    };
                }
            }
        }

        // If the zone has no entry, findCount stays 0, so the chest unlocks only when there are no
        // note sprites at all.
        isAllOpen = findCount == musicNoteList.Length;
        if (isAllOpen)
        {
            chestSpr.SetSprite("unlock");
            chestCoverSpr.gameObject.SetActive(true);
            chestLight.SetActive(true);

            List<int> zoneMonsters = Game.runtimeData.zoneObtainMonsters[zoneID];
            for (int i = 0; i < musicNoteList.Length && i < zoneMonsters.Count; ++i)
            {
                // The inner glow is chosen by monster id (id minus 8046), not by slot. It is then
                // moved under the slot's note at local z 10.
                GameObject glow = innerGlowList[zoneMonsters[i] - 8046];
                glow.SetActive(true);
                glow.transform.SetParent(musicNoteList[i].transform);
                glow.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
            }

            chestBtn.onTap = () =>
            {
                var builder = new DialogBuilder();

                string desc = Locale.t("LABEL_1600");
                builder.SetMessage(desc, 0, 0);
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show(false);
            };
        }
        else
        {
            chestSpr.SetSprite("lock");
            chestCoverSpr.gameObject.SetActive(false);
            chestLight.SetActive(false);

            chestBtn.onTap = () =>
            {
                var builder = new DialogBuilder();

                string desc = Locale.t("LABEL_1588");
                builder.SetMessage(desc, 0, 0);
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show(false);
            };
        }
    }
	
	/// <summary>
	/// Clears new-item tags for every slot of this zone that has a monster in the zone list.
	/// </summary>
	public void RemoveNewNotes()
	{
		if (Game.runtimeData.zoneObtainMonsters.ContainsKey(zoneID))
		{
			// These are the same bounds Setup uses, so only the monsters that were displayed get
			// their NEW flag cleared.
			for(int i=0; i<musicNoteList.Length && i<Game.runtimeData.zoneObtainMonsters[zoneID].Count; ++i)
			{
				int musicId = Game.runtimeData.zoneObtainMonsters[zoneID][i];	
				Game.runtimeData.RemoveNewCardList(musicId);
			}
		}
	}
}
