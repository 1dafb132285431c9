/*
 * Shows how many daily arena battles remain, with a crystal icon that animates only while battles
 * remain. It also has a refresh button and a background, each of which can be hidden. Setup
 * toggles those parts, loads the crystal the first time, shows the current count and wires the
 * refresh tap. The refresh path asks for confirmation and calls ArenaManager to refill. When the
 * refill calls back, the displayed count is updated again.
 */
using UnityEngine;

public class Arena_ChallengeTimes : iMonoBehaviour
{

    public GameObject container_GO;
    public Transform blueCrystalContainer_T;
    public tk2dSprite background_Sprite;
    public TextContent times_Label_TC;
    public TextContent times_TC;
    public Button refreshButton;

    /// <summary>
    /// Null until the first Setup loads it; later Setup calls reuse the same instance.
    /// </summary>
    public EnergyCrystal blueCrystal;
    public bool hasRefreshButton;
    public bool hasBackground;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Both parts are shown unless the caller passes false.
    /// </summary>
    public void Setup(bool newHasRefreshButton = true, bool newHasBackground = true)
    {
        hasRefreshButton = newHasRefreshButton;
        hasBackground = newHasBackground;
        // Refresh Button
        if (hasRefreshButton)
        {
            refreshButton.gameObject.SetActive(true);
        }
        else
        {
            refreshButton.gameObject.SetActive(false);
        }

        // Background
        if (hasBackground)
        {
            background_Sprite.gameObject.SetActive(true);
        }
        else
        {
            background_Sprite.gameObject.SetActive(false);
        }

        // Blue Crystal
        if (blueCrystal == null)
        {
            // Loaded only when missing, so repeated Setup calls do not stack extra crystals. The
            // crystal is stopped here and UpdateChallengeTimes then decides whether it animates.
            blueCrystal = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(
                ResourcesManager.PrefabLoader.ID.Arena_ChallengeTimesCrystal_Prefab,
                blueCrystalContainer_T);
            blueCrystal.Setup(false);
            blueCrystal.StopAnim();
        }

        UpdateChallengeTimes();

        // Refresh Button
        refreshButton.CleanTap();
        // The handler is added with += right after CleanTap on each Setup call.
        refreshButton.onTap += () =>
        {
            RefreshButtonOnTapAction();
        };
    }

    public void UpdateChallengeTimes()
    {
        // The label shows dailyBattleRemain as a number. The null check covers calls made before
        // Setup has loaded the crystal.
        times_TC.Text = ArenaManager.GetInstance().arenaUser.dailyBattleRemain.ToString();
        if (blueCrystal != null)
        {
            // For example, 2 remaining animates the crystal, while 0 stops it.
            if (ArenaManager.GetInstance().arenaUser.dailyBattleRemain > 0)
            {
                blueCrystal.StartAnim();
            }
            else
            {
                blueCrystal.StopAnim();
            }
        }
    }

    public void RefreshButtonOnTapAction()
    {
        DialogBuilder builder = new DialogBuilder();
        // A refill is offered only below the maximum. With 3 of 5 remaining, OK calls
        // ArenaStaminaRefill and redraws the count when it calls back. With 5 of 5, only a message
        // with a single OK is shown.
        if (ArenaManager.GetInstance().arenaUser.dailyBattleRemain < ArenaManager.GetInstance().dailyBattleMax)
        {
            builder.SetMessage(Locale.t("DIALOG_501"));
            builder.AddButton(Locale.t("LABEL_OK"), () =>
            {
                ArenaManager.GetInstance().ArenaStaminaRefill(() =>
                {
                    UpdateChallengeTimes();
                });
            });
            builder.AddButton(Locale.t("LABEL_CANCEL"), null);
        }
        else
        {
            builder.SetMessage(Locale.t("DIALOG_504"));
            builder.AddButton(Locale.t("LABEL_OK"), null);
        }
        builder.Show();
    }
}
