/*
 * Shows the player's remaining daily arena battles as a number, a "/max" label and a row of
 * crystal icons, one per allowed battle. Setup reads the current and maximum counts from
 * ArenaManager, builds the crystals and starts a repeating timer. Each tick re-reads the count,
 * tweens the number toward it and shows as many crystals as battles remain. In PVE mode the tick
 * runs twice as often and also shows the recovery countdown from GuildWarController.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arena_StaminaBar : MonoBehaviour
{
    public ProgressBar progressBar;

    public tk2dTextMesh currentStamina_TM;
    public tk2dTextMesh maxStamina_TM;
    public tk2dTextMesh staminaRenewTime_TM;
    public TextContent costStamina_TC;

    public tk2dTextMesh respawn_min_TM;
    public tk2dTextMesh respawn_sec_TM;
    public Transform crystalRoot_T;

    float _curStamina;
    float _maxStamina;

    private List<EnergyCrystal> crystals;
    bool isPVE;
    EnergyCrystal redCrystal;
    bool isPVErecharged = false;

    // Use this for initialization
    public void Setup(Transform parentTransform = null, int cost = -1)
    {
        isPVE = isPVE;

        _curStamina = ArenaManager.GetInstance().arenaUser.dailyBattleRemain;
        _SetText_CurrentStamina(_curStamina);

        _maxStamina = ArenaManager.GetInstance().dailyBattleMax;
        _SetText_MaxStamina(_maxStamina);

        progressBar.Setup();
        // A cost of zero or more hides the renew timer and shows the battle price instead; the
        // default of -1 leaves both as they are.
        if (cost >= 0)
        {
            staminaRenewTime_TM.gameObject.SetActive(false);
            SetFloorStamina(cost);
        }

        SetStaminaTimer();

        // Crystals are created only here, one per allowed battle, so later changes to the maximum
        // in SetStamina do not add or remove any.
        crystals = new List<EnergyCrystal>((int)_maxStamina);
        for (int i = 0; i < _maxStamina; i++)
        {
            var crystal = ResourcesManager.PrefabLoader.Load<EnergyCrystal>(ResourcesManager.PrefabLoader.ID.Arena_ChallengeTimesCrystal_Prefab, crystalRoot_T);
            crystal.Setup(true);
            // Each crystal is shifted 17 units further right than the one before it, so crystal 3
            // moves by 51 from where the prefab puts it.
            crystal.transform.localPosition += new Vector3(17 * i, 0, 0);
            crystals.Add(crystal);
        }
        if (parentTransform != null)
        {
            transform.parent = parentTransform;
            transform.localPosition = Vector3.zero;
        }
    }

    public void SetFloorStamina(int cost)
    {
        costStamina_TC.Text = Locale.t("LABEL_644_1", "@num", cost);
    }

    public void SetStaminaTimer()
    {
        // Cancelling first keeps a second call from stacking two repeating timers.
        CancelInvoke("_AutoRechargeTimer");
        InvokeRepeating("_AutoRechargeTimer", 0f, isPVE ? 0.5f : 1f);
    }

    void _AutoRechargeTimer()
    {
        SetStamina(ArenaManager.GetInstance().arenaUser.dailyBattleRemain, ArenaManager.GetInstance().dailyBattleMax);
    }

    void SetStamina(float in_curStamina, float in_maxStamina)
    {

        _maxStamina = in_maxStamina;
        if (isPVE)
        {
            SetTimeUpdate(Mathf.Max(0, GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft));
        }
        // _curStamina is set to the target right after the 0.4 second tween starts, so every
        // update callback already shows the crystals for the new count, and only the number counts
        // up or down.
        if (in_curStamina != _curStamina)
        {
            iTween.ValueTo(currentStamina_TM.gameObject, iTween.Hash
            (
                "from", _curStamina,
                "to", in_curStamina,
                "time", 0.4f,
                "onupdate", (System.Action<object>)((object newVal) =>
                {
                    _SetText_CurrentStamina((float)newVal);
                    SpawnCrytal(_curStamina);
                })
            ));
            _curStamina = in_curStamina;
        }
        else
        {
            SpawnCrytal(_curStamina);
        }
    }

    void _SetText_CurrentStamina(float stamina)
    {
        currentStamina_TM.text = ((int)stamina).ToString();
        currentStamina_TM.Commit();
    }
    void _SetText_MaxStamina(float stamina)
    {
        maxStamina_TM.text = "/" + ((int)stamina).ToString();
        maxStamina_TM.Commit();
    }

    void SetTimeUpdate(int in_time)
    {
        // A zero countdown writes 00:00 and marks the red crystal only the first time;
        // isPVErecharged turns later zero readings into no-ops.
        if (in_time == 0)
        {
            if (!isPVErecharged)
            {
                respawn_min_TM.text = string.Format("{0:00}", Mathf.Min(60, (in_time / 60)));
                respawn_min_TM.Commit();
                respawn_sec_TM.text = ":" + string.Format("{0:00}", Mathf.Min(60, (in_time % 60)));
                respawn_sec_TM.Commit();

                redCrystal.SetRedCrystal();
                isPVErecharged = true;
            }
        }
        else
        {
            // Seconds are split into minutes and seconds, each capped at 60: 125 gives "02" and
            // ":05".
            respawn_min_TM.text = string.Format("{0:00}", Mathf.Min(60, (in_time / 60)));
            respawn_min_TM.Commit();
            respawn_sec_TM.text = ":" + string.Format("{0:00}", Mathf.Min(60, (in_time % 60)));
            respawn_sec_TM.Commit();
        }
    }

    void SpawnCrytal(float currrentEnergy)
    {
        var energy = (int)currrentEnergy;
        for (var i = 0; i < crystals.Count; i++)
        {
            var crystal = crystals[i];
            // Crystals whose index is below the truncated count are shown: 3.7 becomes 3, so
            // indices 0 to 2 show and the rest hide, and zero or less hides them all.
            if (i <= energy - 1)
            {
                crystal.gameObject.SetActive(true);
            }
            else
            {
                crystal.gameObject.SetActive(false);
            }
        }
    }
}
