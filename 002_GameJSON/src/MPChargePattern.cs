/*
 * Abstract base for MP charge rules, built from an id and a comma-separated value string by
 * SkillInit. Subclasses call Activate to store the monster and later call ChargePlayerMonsterMP,
 * which adds MP and shows a particle effect. The effect object is destroyed two seconds later by a
 * coroutine on CoroutineControl.
 */
using System.Collections;
using UnityEngine;

public abstract class MPChargePattern : SkillInstance
{
    protected PlayerMonsterInstance _playerMonsterInstance;

    protected MPChargePattern()
    {
    }

    public virtual void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        _playerMonsterInstance = playerMonsterInstance;
    }

    protected void ChargePlayerMonsterMP(int actualMPCharge)
    {
        // Does nothing before Activate has run or when the charge is zero.
        if (_playerMonsterInstance != null && actualMPCharge != 0)
        {
            // 發動回復效果
            if (_playerMonsterInstance.mData.mMP < _playerMonsterInstance.mData.mTotalMP)
            {
                ShowChargeEffect(); //發動回復效果
            }

            _playerMonsterInstance.AddMP(actualMPCharge);
        }
    }

    public void ShowChargeEffect()
    {
        GameObject con2 = (GameObject) Object.Instantiate(Resources.Load("prefabs/MPChargeEffect_prefab"));
        con2.transform.parent = _playerMonsterInstance.myT;
        con2.transform.localPosition = new Vector3(0f, 0.25f, -1f);

        Material tempMat1 = con2.GetComponent<Renderer>().material;

        Color tempColor = con2.GetComponent<Renderer>().material.GetColor("_TintColor");

        // Forces the tint to full opacity while keeping its RGB.
        con2.GetComponent<Renderer>().material.SetColor("_TintColor",
            new Color(tempColor.r, tempColor.g, tempColor.b, 1f));
        con2.GetComponent<ParticleSystem>().Play();
        CoroutineControl.instance.StartCoroutine(HideChargeEffect(con2, 2f));
    }

    public IEnumerator HideChargeEffect(GameObject effect, float time)
    {
        yield return new WaitForSeconds(time);
        Object.Destroy(effect);
    }

    #region static

    public static int[] ToValuesArray(string valuesString)
    {
        string[] separators = new string[0];
        separators = valuesString.Split(',');

        // Values are shifted up by one, so index 0 stays 0 and index 1 holds the first field:
        // "3,0,0,0,5" gives [0,3,0,0,0,5].
        int[] values = new int[separators.Length + 1];
        for (int i = 1; i < values.Length; i++)
        {
            values[i] = MParser.ParseToInt(ref separators[i - 1], 0);
        }

        return values;
    }

    public static MPChargePattern SkillInit(int id, string values)
    {
        return SkillInit(id, ToValuesArray(values));
    }

    public static MPChargePattern SkillInit(int id, int[] values)
    {
        switch (id)
        {
            case 0:
            default:
            {
                return new EmptyMPChargePattern();
            }

            case 1:
            {
                // Uses the fifth field as the gems-per-MP count and the first as the only element;
                // a string with fewer than five fields throws here.
                return new EatGemCount_MPChargePattern(values[5], new[] {values[1]}, 1, true, true, true, true);
            }
        }
    }

    #endregion
}
