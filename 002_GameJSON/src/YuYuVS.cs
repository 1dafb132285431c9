/*
 * Plays a short versus intro with a column of lightning strips, two line-renderer bolts, a "VS"
 * sprite and two character portraits, then destroys itself. Create loads the prefab from
 * Resources, keeps one instance in the static field, and has Setup build the child objects before
 * the instance is hidden. PlayAnimation picks a portrait ID for each side from the player card and
 * the enemy, then calls Play. Play assigns the portrait textures, plays a sound and starts the
 * Anim coroutine, which runs three timed phases and destroys the object. After that, Unity's
 * overloaded null check makes the static field read as null, so the next PlayAnimation builds a
 * fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

//OPスタイル
public class YuYuVS : MonoBehaviour
{
    /// <summary>
    /// Single shared instance; Create destroys any previous one before replacing it.
    /// </summary>
    public static YuYuVS yuyuVS;

    /// <summary>
    /// Parent of the five lightning strips made in Setup; Anim slides it down in local y from 0 to
    /// -7, -8 and finally -15.
    /// </summary>
    public GameObject mainLightBoltGO;
    /// <summary>
    /// Filled by Setup with one material per strip; both ValueTo callbacks in Anim write alpha to
    /// every entry.
    /// </summary>
    public List<Material> mainLightMat = new List<Material>();
    public GameObject sideLightBoltPrefab;
    /// <summary>
    /// Index 0 starts above and index 1 below; index 1 is rotated 180° so the two bolts face each
    /// other.
    /// </summary>
    LineRenderer[] sideLight = new LineRenderer[2];

    GameObject vs;
    public Material sideLightMat;

    GameObject leftCharGO;
    GameObject rightCharGO;

    /// <summary>
    /// Destroying the old instance first keeps no more than one intro alive at a time.
    /// </summary>
    public static YuYuVS Create(int leftID=0, int rightID=0)
    {
        if (yuyuVS != null)
        {
            Destroy(yuyuVS.gameObject);
        }

        yuyuVS = ((GameObject)Instantiate(Resources.Load("YuYuVSPrefab"))).GetComponent<YuYuVS>();
        yuyuVS.Setup(leftID, rightID);
        yuyuVS.transform.localScale = Vector3.one;
        yuyuVS.transform.position = new Vector3(GUILibObject.halfWidth, -1f*GUILibObject.halfHeight, -1.5f);
        // Starts inactive; PlayAnimation activates it just before Play.
        yuyuVS.gameObject.SetActive(false);
        return yuyuVS;
    }

    //画像読み込み等、Resources.Load系はこちらへ
    public void Setup(int leftID = 0, int rightID = 0)
    {
        //雷
        for (int i = 0; i < 5; i++)
        {
            // Each 128×32 strip is rotated 90°, so bounds.size.y is its world height. Dividing by
            // lossyScale.y turns that into local units, and strip i sits i strip-heights up. The
            // five strips therefore form one unbroken column.
            GameObject tmpGO = CreateRect.Create(128, 32, ResourcesManager.StageTextureLoader.Load(59, "redLightning"));
            tmpGO.transform.SetParent(mainLightBoltGO.transform);
            tmpGO.transform.localScale = Vector3.one;
            tmpGO.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            tmpGO.transform.localPosition = new Vector3(0, tmpGO.GetComponent<MeshRenderer>().bounds.size.y * i / tmpGO.transform.lossyScale.y, 0);
            // Reading .material gives each renderer its own material instance, so changing one
            // strip's colour leaves the shared asset untouched.
            mainLightMat.Add(tmpGO.GetComponent<MeshRenderer>().material);
        }

        //VS画像
        vs = CreateRect.Create(184.5f, 183, ResourcesManager.StageTextureLoader.Load(59, "VS"));
        vs.transform.SetParent(transform);
        // Anim enlarges this to 1.5× and springs it back to exactly this value, so it is the
        // sprite's resting size.
        vs.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);
        vs.transform.localPosition = new Vector3(0, 0, -6);

        //横雷エフェクト
        LineRenderer tmpPart;
        sideLightMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(59, "redLightning"));
        sideLight[0] = Instantiate(sideLightBoltPrefab).GetComponent<LineRenderer>();
        tmpPart = sideLight[0];
        tmpPart.transform.SetParent(transform);
        tmpPart.transform.localScale = Vector3.one;
        // The side bolts are mirrored: +0.15 here, -0.15 with a 180° turn for the other one.
        tmpPart.transform.localPosition = new Vector3(0.15f, 0, -5.5f);

        sideLight[1] = Instantiate(sideLightBoltPrefab).GetComponent<LineRenderer>();
        tmpPart = sideLight[1];
        tmpPart.transform.SetParent(transform);
        tmpPart.transform.localScale = Vector3.one;
        tmpPart.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        tmpPart.transform.localPosition = new Vector3(-0.15f, 0, -5.5f);

        //立ち絵
        Texture2D tmpTex = null;
        // Portraits start with no texture; Play assigns the real one before Anim makes them
        // visible.
        leftCharGO = CreateRect.Create(160, 400, tmpTex);
        leftCharGO.AddComponent<DestroyMeshOnDisable>();
        leftCharGO.transform.parent = transform;
        leftCharGO.transform.localScale = new Vector3(0.007f, 0.007f, 0.007f);
        leftCharGO.transform.localPosition = new Vector3(-1.13f, 0, -4.5f);
        leftCharGO.name = "LeftCharGO";
        // Hidden until Anim activates both portraits, so no blank quad shows while the object is
        // active.
        leftCharGO.SetActive(false);

        tmpTex = null;
        rightCharGO = CreateRect.Create(160, 400, tmpTex);
        rightCharGO.AddComponent<DestroyMeshOnDisable>();
        rightCharGO.transform.parent = transform;
        rightCharGO.transform.localScale = new Vector3(0.007f, 0.007f, 0.007f);
        rightCharGO.transform.localPosition = new Vector3(1.13f, 0, -4.5f);
        rightCharGO.name = "RightCharGO";
        rightCharGO.SetActive(false);
    }

    /// <summary>
    /// Enemy monster IDs that keep their own portrait even when their rarity is neither of the two
    /// checked types; only the right side consults this list.
    /// </summary>
    static List<int> idList = new List<int>
    {
        658, //ゆゆ勇者
        690, //ゆゆ男
        724, //5周年
        739, //花見
        1054, //ゆゆ男
        1198, //ゆゆ勇者
        1245, //ゆゆ男
        1353, //転生

        1474, //ゆゆきん ver.alternative
        1525, //鷲尾らぶver.ゆゆ
        1645, //ゆゆぶっきー ver.coolly
        1691 //ゆゆき轟友 ver.On this day
    };

    /// <summary>
    /// Maps a left-side ID (key) to the ID whose portrait is shown instead (value).
    /// </summary>
    static Dictionary<int, int> transfigureList = new Dictionary<int, int>()
    {
        {1787, 1786}, //高嶋ゆゆ
        {1789, 1788}, //園子ゆゆ
        {1791, 1790}, //友奈ゆゆ
        {1794, 1793}, //雄げきゆゆ
        {1804, 1803} //須美ゆゆ
    };

    /// <summary>
    /// If the instance has been destroyed or never made, it is created first, since Play needs the
    /// portrait objects built by Setup.
    /// </summary>
    public static void PlayAnimation(Card player, Enemy enemy)
    {
        if(yuyuVS == null)
        {
            Create(player.monsterId, enemy.monsterId);
        }

        yuyuVS.gameObject.SetActive(true);
        // Example: an enemy of another rarity with monsterId 690 is in idList, so rightID is 690.
        // The same enemy with an ID not listed gets NORMAL_YUUYU.
        int rightID = enemy.rare == Monster.RareType.YUYUHAKUSHO
        || enemy.rare == Monster.RareType.YUYUHAKUSHO_V2
        || idList.Contains(enemy.monsterId)
            ? enemy.monsterId
            : NORMAL_YUUYU;

        // The left side only checks rarity; idList does not apply to the player.
        int leftID = player.rare == Monster.RareType.YUYUHAKUSHO
            || player.rare == Monster.RareType.YUYUHAKUSHO_V2
            ? player.monsterId
            : NORMAL_YUUYU;



        //形態変化ゆゆ系の場合
        if (transfigureList.ContainsKey(leftID))
        {
            // Example: leftID 1787 becomes 1786. NORMAL_YUUYU is not a key, so only
            // rarity-selected IDs can be remapped.
            leftID = transfigureList[leftID];
        }

        yuyuVS.Play(leftID, rightID);
    }

    /// <summary>
    /// Fallback portrait ID for either side when the checks above fail.
    /// </summary>
    const int NORMAL_YUUYU = -1005;
    public void Play(int leftID=0, int rightID=0)
    {
        leftCharGO.GetComponent<MeshRenderer>().material.mainTexture = ResourcesManager.StageTextureLoader.LoadAVGChar(leftID);
        rightCharGO.GetComponent<MeshRenderer>().material.mainTexture = ResourcesManager.StageTextureLoader.LoadAVGChar(rightID);

        // Only the fallback portrait on the right is mirrored by a negative x scale. Math.Abs
        // makes each branch set the sign outright instead of toggling it.
        if (rightID== NORMAL_YUUYU)
        {
            rightCharGO.transform.localScale = new Vector3(Math.Abs(rightCharGO.transform.localScale.x) * -1, rightCharGO.transform.localScale.y, rightCharGO.transform.localScale.z);
        }
        else 
        {
            rightCharGO.transform.localScale = new Vector3(Math.Abs(rightCharGO.transform.localScale.x), rightCharGO.transform.localScale.y, rightCharGO.transform.localScale.z);
        }

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.warning), true, false);
        // The coroutine runs on this object, so it stops if the object is destroyed early.
        StartCoroutine(Anim());
    }

    /// <summary>
    /// Timeline: 0.35 s entrance, 2 s hold with slow drift, 0.35 s exit, then self-destruction,
    /// about 2.7 s in all.
    /// </summary>
    public IEnumerator Anim()
    {
        float firstDuraction = 0.35f;
        float secondDuration = 2f;
        float thirdDuration = 0.35f;

        // Resets the bolt column to y 0 before it slides down.
        mainLightBoltGO.transform.localPosition = new Vector3(0, 0, mainLightBoltGO.transform.localPosition.z);

        foreach(var m in mainLightMat)
        {
            m.color = new Color(1, 1, 1, 0);
        }

        // Side bolts start far off at y ±7 and spring toward the centre (±0.5) in phase one. They
        // cross to ∓0.5 in phase two and leave to the opposite side in phase three.
        sideLight[0].transform.localPosition = new Vector3(sideLight[0].transform.localPosition.x, 7f, sideLight[0].transform.localPosition.z);
        sideLight[1].transform.localPosition = new Vector3(sideLight[1].transform.localPosition.x, -7f, sideLight[1].transform.localPosition.z);


        rightCharGO.SetActive(true);
        leftCharGO.SetActive(true);

        // Left rises from -2 to 0.5 while right drops from 4 to 1.5. They cross to 1.5 and 0.5
        // during the hold, then exit to 4 and -2.
        leftCharGO.transform.localPosition = new Vector3(leftCharGO.transform.localPosition.x, -2f, leftCharGO.transform.localPosition.z);
        rightCharGO.transform.localPosition = new Vector3(rightCharGO.transform.localPosition.x, 4f, rightCharGO.transform.localPosition.z);

        iTween.MoveTo(leftCharGO, iTween.Hash("y", 0.5f, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(rightCharGO, iTween.Hash("y", 1.5f, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(mainLightBoltGO, iTween.Hash("y", -7f, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));

        iTween.MoveTo(sideLight[0].gameObject, iTween.Hash("y", 0.5f, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(sideLight[1].gameObject, iTween.Hash("y", -0.5f, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));


        Vector3 oriScale = vs.transform.localScale;
        // Only x and y are enlarged; the tween then restores the full original scale, z included.
        vs.transform.localScale = new Vector3(oriScale.x * 1.5f, oriScale.y * 1.5f, 1f);
        iTween.ScaleTo(vs, iTween.Hash("scale", oriScale, "time", firstDuraction, "easetype", iTween.EaseType.spring, "islocal", true));

        // Alpha is set to 0 first so the ColorTo below fades the sprite in from invisible.
        vs.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0);

        iTween.ColorTo(vs, iTween.Hash("a", 1f, "time", firstDuraction, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(leftCharGO, iTween.Hash("a", 1f, "time", firstDuraction, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(rightCharGO, iTween.Hash("a", 1f, "time", firstDuraction, "easetype", iTween.EaseType.spring));

        // Zero alpha before the ValueTo ramp, so the bolts do not flash at full strength on the
        // first frame.
        sideLight[0].endColor = new Color(1,1,1,0);
        sideLight[0].startColor = new Color(1, 1, 1, 0);
        sideLight[1].endColor = new Color(1, 1, 1, 0);
        sideLight[1].startColor = new Color(1, 1, 1, 0);

        // ValueTo on this object tweens a bare number from 0 to 1. On each update the callback
        // writes it as alpha to every strip material and both line renderers.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", firstDuraction, "onupdate", (System.Action<object>)((object newVal) => 
        {
            foreach (var m in mainLightMat)
            {
                m.color = new Color(1, 1, 1, (float)newVal);
            }

            sideLight[0].endColor = new Color(1, 1, 1, (float)newVal);
            sideLight[0].startColor = new Color(1, 1, 1, (float)newVal);
            sideLight[1].endColor = new Color(1, 1, 1, (float)newVal);
            sideLight[1].startColor = new Color(1, 1, 1, (float)newVal);
        })));

        // Waits for the entrance tweens to finish before starting the hold phase.
        yield return new WaitForSeconds(firstDuraction);

        iTween.MoveTo(leftCharGO, iTween.Hash("y", 1.5f, "time", secondDuration, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(rightCharGO, iTween.Hash("y", 0.5f, "time", secondDuration, "easetype", iTween.EaseType.spring, "islocal", true));
        // Slow 1-unit slide during the 2 s hold, so the lightning keeps moving.
        iTween.MoveTo(mainLightBoltGO, iTween.Hash("y", -8f, "time", secondDuration, "easetype", iTween.EaseType.spring, "islocal", true));

        iTween.MoveTo(sideLight[0].gameObject, iTween.Hash("y", -0.5f, "time", secondDuration, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(sideLight[1].gameObject, iTween.Hash("y", 0.5f, "time", secondDuration, "easetype", iTween.EaseType.spring, "islocal", true));

        yield return new WaitForSeconds(secondDuration);



        iTween.MoveTo(leftCharGO, iTween.Hash("y", 4f, "time", thirdDuration, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(rightCharGO, iTween.Hash("y", -2f, "time", thirdDuration, "easetype", iTween.EaseType.spring, "islocal", true));

        iTween.ColorTo(leftCharGO, iTween.Hash("a", 0f, "time", thirdDuration, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(rightCharGO, iTween.Hash("a", 0f, "time", thirdDuration, "easetype", iTween.EaseType.spring));
        iTween.ColorTo(vs, iTween.Hash("a", 0f, "time", thirdDuration, "easetype", iTween.EaseType.spring));

        // Bolts leave toward the side opposite to where they entered.
        iTween.MoveTo(sideLight[0].gameObject, iTween.Hash("y", -7f, "time", thirdDuration, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.MoveTo(sideLight[1].gameObject, iTween.Hash("y", 7f, "time", thirdDuration, "easetype", iTween.EaseType.spring, "islocal", true));

        iTween.MoveTo(mainLightBoltGO, iTween.Hash("y", -15f, "time", thirdDuration, "easetype", iTween.EaseType.spring, "islocal", true));


        // Mirror of the entrance ramp, fading all lightning from 1 to 0 over the exit time.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", thirdDuration, "onupdate", (System.Action<object>)((object newVal) =>
        {
            foreach (var m in mainLightMat)
            {
                m.color = new Color(1, 1, 1, (float)newVal);
            }

            sideLight[0].endColor = new Color(1, 1, 1, (float)newVal);
            sideLight[0].startColor = new Color(1, 1, 1, (float)newVal);
            sideLight[1].endColor = new Color(1, 1, 1, (float)newVal);
            sideLight[1].startColor = new Color(1, 1, 1, (float)newVal);
        })));

        // Lets the exit fades finish before the object is removed.
        yield return new WaitForSeconds(thirdDuration);

        // Removes the whole intro, children included. The static reference then compares equal to
        // null under Unity's rules, so a later PlayAnimation recreates it.
        Destroy(gameObject);
    }
}
