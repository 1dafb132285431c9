/*
 * Builds a chest reward popup from a GameJSON.Reward array. The icons are laid out in rows of six,
 * or an empty-state message is shown when there are no rewards. Card rewards become CardIcons.
 * Other rewards become MenuIcons that, when tapped, open one description dialog, loaded on first
 * use and reused after that. The close button destroys the popup's whole GameObject.
 */
using System.Collections.Generic;
using GameJSON;
using UnityEngine;

public class Arena_ChestReward : iMonoBehaviour
{
    public Transform rewardsContainer;
    /// <summary>
    /// Rebuilt on each Setup, holding one wrapped Reward per input entry in input order.
    /// </summary>
    public List<Reward> rewardList;

    public Button closeBtn;
    public Arena_EnemyAttributeDescriptionDialog infoDialog;
    public tk2dSprite sprite;
    public TextContent EmptyMsg;
    public void Setup(GameJSON.Reward[] rewards = null)
    {

        // Wired first, so the popup can be closed in the empty case as well.
        CloseListen();

        rewardList = new List<Reward>();
        if (rewards == null || rewards.Length == 0)
        {
            EmptyMsg.Text = Locale.t("LABEL_1219");
            EmptyMsg.gameObject.SetActive(true);
            // With no rewards the sprite is drawn at half scale.
            sprite.scale = Vector3.one / 2;
        }
        else
        {
            // xstart is increased by 90 inside each position expression before it is used, so the
            // first icon in a row sits at x 0.
            float xstart = -90;
            float ystart = 25;

            for (int i = 0; i < rewards.Length; i++)
            {
                GameJSON.Reward rew = rewards[i];
                Reward _reward = new Reward(rew);
                rewardList.Add(_reward);
                // From index 6 onward, every sixth item starts a new row 85 lower. For example, i
                // = 6 moves y from 25 to -60 and places that icon at x 0 again; i = 11 lands at x
                // 450.
                if (i % 6 == 0 && i / 6 >= 1)
                {
                    ystart -= 85;
                    xstart = -90;
                }
                if (_reward.rewardType == TOS.RewardType.CARD)
                {
                    Card _cardId = new Card(_reward.rewardValue, 1, 1, 0, 0, 0, 0, false, 0);
                    CardIcon _card = CardIcon.Create(
                        _cardId,
                        rewardsContainer
                        );

                    // Cards and menu icons share the same grid step, the same z of -10 and the
                    // same 0.75 scale.
                    _card.transform.localPosition = new Vector3(xstart += 90, ystart, -10);
                    _card.transform.localScale = Vector3.one * 0.75f;
                }
                else
                {
                    MenuIcon _icon = MenuIcon.Create(Common.GetIconFromReardType(_reward), rewardsContainer);

                    _icon.transform.localPosition = new Vector3(xstart += 90, ystart, -10);
                    _icon.transform.localScale = Vector3.one * 0.75f;
                    _icon.enable = true;
                    _icon.passThrough = false;
                    // _reward is declared inside the loop body, so each icon's closure keeps its
                    // own reward's detail text.
                    _icon.onTap = delegate ()
                    {
                        // The dialog is created once under this popup at z -3200. Every tap after
                        // that reuses it with new text.
                        if (infoDialog == null)
                        {
                            infoDialog = ResourcesManager.PrefabLoader.Load<Arena_EnemyAttributeDescriptionDialog>(
                                ResourcesManager.PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab,
                                transform,
                                new Vector3(0, 0, -3200f));

                        }
                        infoDialog.Setup(null, -10, _reward.GetDetailText());
                        infoDialog.Display();
                    };
                }
            }
        }
    }

    public void CloseListen()
    {
        // Assignment rather than +=, so calling Setup again replaces the close handler instead of
        // adding a second one.
        closeBtn.onTap = delegate ()
        {
            Debug.Log("Close btn Clicked");
            Destroy(this.gameObject);
        };
    }
}
