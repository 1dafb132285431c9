/*
 * Shows a magic circle with five gem sprites, greys gems as they break, restores them, and ends by
 * fading out or by shattering. SetValue picks each gem's sprite from spriteID by element code and
 * plays the default animation. Update then runs a phase machine held in phease: 1 fades the gems
 * in, 2 greys broken gems, 3 brightens unbroken gems back to white, and 4 makes gem alpha follow
 * the circle material. BreakEffect passes the gem sprites and colors to a spawned
 * DummyMagicCircle, which splits the ring and each gem into mesh pieces and flings them with a
 * simple falling motion until it destroys itself 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MagicCircleEffectControl : iMonoBehaviour
{
    /// <summary>
    /// Gem sprites; this array and isbreak need at least GemCount entries.
    /// </summary>
    public tk2dSprite[] gem_tk2d;
	/// <summary>
	/// Indexed directly by element code in SetValue, so every code passed in must be a valid index.
	/// </summary>
	public string[] spriteID;
    public GameObject magicCircle_GO;
    Renderer magicCircle_R;
    public float alpha;
    /// <summary>
    /// Current phase, 1 to 4, read by InitEffect and EffectUpdate.
    /// </summary>
    public int phease;
    public int GemCount;
    /// <summary>
    /// Per gem: set by the delayed BreakGem coroutine, cleared by SetValue and ResetGem.
    /// </summary>
    public bool[] isbreak;

	public GameObject dummyEffect;

    float effectScale;
    /// <summary>
    /// elements needs at least GemCount entries. Re-enabling matters because phase 3 can disable
    /// the component; phease and alpha are left as they are.
    /// </summary>
    public void SetValue(int[] elements, float scale)
    {
        for (int i = 0; i < GemCount; i++)
        {
            gem_tk2d[i].SetSprite(spriteID[elements[i]]);
            isbreak[i] = false;
        }

        effectScale = scale;
        transform.localScale = new Vector3(scale, scale, scale);
        enabled = true;
        animation.Play();
    }

    /// <summary>
    /// GemCount is forced to 5 here, overriding any inspector value; the circle's material instance
    /// starts fully transparent.
    /// </summary>
    void Awake()
    {
        magicCircle_R = magicCircle_GO.GetComponent<Renderer>();
        phease = 1;
        GemCount = 5;
        magicCircle_R.material.color = new Color(1, 1, 1, 0);
    }
	
	/// <summary>
	/// Both calls run every frame, each acting only in its own phase; nothing runs while the
	/// component is disabled.
	/// </summary>
	void Update () {
        InitEffect();
        EffectUpdate();
    }

    public void InitEffect()
    {
        if (phease == 1)
        {
            // Rises by 3 per second and is clamped at 1, so the fade takes about 0.33 s.
            alpha += Time.deltaTime * 3;
            if (alpha > 1)
            {
                alpha = 1;
            }

            for (int i = 0; i < GemCount; i++)
            {
                gem_tk2d[i].color = new Color(1, 1, 1, alpha);
            }
        }
    }

    public void EffectUpdate()
    {
        //原寶石Ａ ＆ 灰化Ｇ黯淡
        if (phease == 2)
        {
            for (int i = 0; i < GemCount; i++)
            {
                // Each frame moves 10*deltaTime of the way; at 60 fps that is about 0.167, so red
                // goes 1, 0.917, 0.847 and on toward 0.5, and the check stops work once red is no
                // longer above 0.5.
                if (gem_tk2d[i].color.r > 0.5f && isbreak[i])
                {
                    gem_tk2d[i].color = Color.Lerp(gem_tk2d[i].color, new Color(0.5f, 0.5f, 0.5f, 1), Time.deltaTime * 10);
                }
            }
        }
        //灰化Ｇ ＆ 原寶石Ａ亮化
        else if (phease == 3)
        {
            // end turns true once any unbroken gem reaches full red in a frame, which disables the
            // component; if no gem starts below 1, end stays false and the component stays
            // enabled.
            bool end = false;
            for (int i = 0; i < GemCount; i++)
            {
                if (gem_tk2d[i].color.r < 1 && isbreak[i] == false)
                {
                    gem_tk2d[i].color = Color.Lerp(gem_tk2d[i].color, new Color(1, 1, 1, 1), Time.deltaTime * 10);
                    if (gem_tk2d[i].color.r >= 1)
                    {
                        end = true;
                    }
                }
            }

            if(end)
            {
                enabled = false;
            }
        }
        //完成
        else if (phease == 4)
        {
            for (int i = 0; i < GemCount; i++)
            {
                // Gems copy only the alpha of the circle material, so any fade on that material
                // fades them too; this needs the component enabled, and DestroyEffect does not
                // enable it.
                gem_tk2d[i].color = new Color(gem_tk2d[i].color.r, gem_tk2d[i].color.g, gem_tk2d[i].color.b, magicCircle_R.material.color.a);
            }
        }
    }

    //破壞寶石離開
    public void BreakGem(int i, ParticleSystem ps)
    {
        // The visible change waits 0.5 s inside the coroutine.
        StartCoroutine(SetGemColorMoreBlack(i, ps));
    }
    IEnumerator SetGemColorMoreBlack(int i, ParticleSystem ps)
    {
        yield return new WaitForSeconds(0.5f);
        // Enters phase 2 from any other phase, including 3 or 4, so a ResetGem issued within 0.5 s
        // of BreakGem is followed by this flag and phase 2.
        if (phease != 2)
        {
            phease = 2;
            enabled = true;
        }
        ps.Stop();
        isbreak[i] = true;
    }

    //所有寶石返回
    public void ResetGem()
    {
        // Clearing every flag lets phase 3 brighten all gems back to white.
        phease = 3;
        for (int i = 0; i < GemCount; i++)
        {
            isbreak[i] = false;
        }
    }

    //關閉特效
    public void DestroyEffect()
    {
        // Destroy is scheduled 1 s out regardless of the clip's length.
        phease = 4;
        animation.Play("DestroyEffect");
        Destroy(gameObject, 1.0f);
    }

    //碎裂
	public void BreakEffect()
	{
		// SetValue copies the gem sprite ids and colors into the new object before this one goes;
		// Destroy takes effect only after the current frame.
		GameObject dummyEffectP = Instantiate(dummyEffect, transform.position, Quaternion.identity) as GameObject;
		dummyEffectP.GetComponent<DummyMagicCircle>().SetValue(gem_tk2d, effectScale);
        Destroy(gameObject);
    }
}

/// <summary>
/// Shatters as soon as SetValue is called: splits the ring and each gem into mesh pieces, gives
/// each piece a force and moves them every frame until the object is destroyed.
/// </summary>
public class DummyMagicCircle : MonoBehaviour
{
    public tk2dSprite[] gem_tk2d;
    public GameObject magicCircle_GO;
    Transform magicCircle_T;
    public float alpha;
    public int GemCount;

    /// <summary>
    /// Piece arrays from ModifyMesh.Split: fragment1 is the ring, fragment2 to fragment6 are gems 0
    /// to 4; the Parent and Force arrays match them by index.
    /// </summary>
    Transform[] fragment1, fragment2, fragment3, fragment4, fragment5, fragment6;
    Transform[] fragment1Parent, fragment2Parent, fragment3Parent, fragment4Parent, fragment5Parent, fragment6Parent;
    List<Vector3> fragment1Force, fragment2Force, fragment3Force, fragment4Force, fragment5Force, fragment6Force;

    /// <summary>
    /// Called right after Instantiate, so Awake has already set GemCount to 5 and tk2d needs at
    /// least 5 entries. BreakEffect runs immediately, before the first Update, which relies on the
    /// arrays it fills.
    /// </summary>
    public void SetValue(tk2dSprite[] tk2d, float effectScale)
    {
        for (int i = 0; i < GemCount; i++)
        {
            gem_tk2d[i].SetSprite(tk2d[i].spriteId);
            gem_tk2d[i].color = tk2d[i].color;
        }

        transform.localScale = new Vector3(effectScale, effectScale, effectScale);
        enabled = true;

        BreakEffect();
    }

    void Awake()
    {
        magicCircle_T = magicCircle_GO.transform;
        // Fixed at 5, matching the five gem indices used in BreakEffect.
        GemCount = 5; //寶石的數量
    }

    public void BreakEffect()
    {
        //外圈框
        ModifyMesh.FromTK2DMesh(magicCircle_T);
        fragment1 = ModifyMesh.Split(magicCircle_T, 3, 3, magicCircle_T.GetComponent<Renderer>().sharedMaterial, null, 0);
        // Parent arrays hold 9 entries, so each 3 by 3 split must yield no more than 9 pieces.
        fragment1Parent = new Transform[9];
        fragment2Parent = new Transform[9];
        fragment3Parent = new Transform[9];
        fragment4Parent = new Transform[9];
        fragment5Parent = new Transform[9];
        fragment6Parent = new Transform[9];
        for (int i = 0; i < fragment1.Length; i++)
        {
            // Shifts each piece by the offset that ChangePivotPoint returns, then gives it an
            // empty parent at that spot so drift moves the parent while spin turns the piece.
            fragment1[i].position -= ModifyMesh.ChangePivotPoint(fragment1[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment1Parent[i] = new GameObject().transform;
            fragment1Parent[i].position = fragment1[i].position;
            fragment1[i].transform.parent = fragment1Parent[i];
            fragment1Parent[i].transform.parent = transform;
        }

        //寶石破碎效果
        ModifyMesh.FromTK2DMesh(gem_tk2d[0].transform);
        // Same steps for each of the five gems, each using its own material.
        fragment2 = ModifyMesh.Split(gem_tk2d[0].transform, 3, 3, gem_tk2d[0].GetComponent<Renderer>().sharedMaterial, null, 0);
        for (int i = 0; i < fragment2.Length; i++)
        {
            fragment2[i].position -= ModifyMesh.ChangePivotPoint(fragment2[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment2Parent[i] = new GameObject().transform;
            fragment2Parent[i].position = fragment2[i].position;
            fragment2[i].transform.parent = fragment2Parent[i];
            fragment2Parent[i].transform.parent = transform;
        }

        ModifyMesh.FromTK2DMesh(gem_tk2d[1].transform);
        fragment3 = ModifyMesh.Split(gem_tk2d[1].transform, 3, 3, gem_tk2d[1].GetComponent<Renderer>().sharedMaterial, null, 0);
        for (int i = 0; i < fragment3.Length; i++)
        {
            fragment3[i].position -= ModifyMesh.ChangePivotPoint(fragment3[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment3Parent[i] = new GameObject().transform;
            fragment3Parent[i].position = fragment3[i].position;
            fragment3[i].transform.parent = fragment3Parent[i];
            fragment3Parent[i].transform.parent = transform;
        }

        ModifyMesh.FromTK2DMesh(gem_tk2d[2].transform);
        fragment4 = ModifyMesh.Split(gem_tk2d[2].transform, 3, 3, gem_tk2d[2].GetComponent<Renderer>().sharedMaterial, null, 0);
        for (int i = 0; i < fragment4.Length; i++)
        {
            fragment4[i].position -= ModifyMesh.ChangePivotPoint(fragment4[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment4Parent[i] = new GameObject().transform;
            fragment4Parent[i].position = fragment4[i].position;
            fragment4[i].transform.parent = fragment4Parent[i];
            fragment4Parent[i].transform.parent = transform;
        }

        ModifyMesh.FromTK2DMesh(gem_tk2d[3].transform);
        fragment5 = ModifyMesh.Split(gem_tk2d[3].transform, 3, 3, gem_tk2d[3].GetComponent<Renderer>().sharedMaterial, null, 0);
        for (int i = 0; i < fragment5.Length; i++)
        {
            fragment5[i].position -= ModifyMesh.ChangePivotPoint(fragment5[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment5Parent[i] = new GameObject().transform;
            fragment5Parent[i].position = fragment5[i].position;
            fragment5[i].transform.parent = fragment5Parent[i];
            fragment5Parent[i].transform.parent = transform;
        }

        ModifyMesh.FromTK2DMesh(gem_tk2d[4].transform);
        fragment6 = ModifyMesh.Split(gem_tk2d[4].transform, 3, 3, gem_tk2d[4].GetComponent<Renderer>().sharedMaterial, null, 0);
        for (int i = 0; i < fragment6.Length; i++)
        {
            fragment6[i].position -= ModifyMesh.ChangePivotPoint(fragment6[i].GetComponent<MeshFilter>().mesh, TextAnchor.MiddleCenter, false);
            fragment6Parent[i] = new GameObject().transform;
            fragment6Parent[i].position = fragment6[i].position;
            fragment6[i].transform.parent = fragment6Parent[i];
            fragment6Parent[i].transform.parent = transform;
        }

        // Forces are set, and the destroy scheduled, only after all pieces exist.
        PhysicDown(transform.position);
    }

    /// <summary>
    /// Each force is the piece's offset from centerPos plus random spread, divided by 10, so pieces
    /// fly outward and slightly upward: a piece 0.4 right of center and level with it, with draws
    /// 0.2 and 0.5, gets force (0.06, 0.05, 0).
    /// </summary>
    void PhysicDown(Vector3 centerPos)
    {
        fragment1Force = new List<Vector3>();
        for (int i = 0; i < fragment1.Length; i++)
        {
            float u = fragment1[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment1[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment1Force.Add(new Vector3(u / 10, v / 10, 0));
        }

        fragment2Force = new List<Vector3>();
        for (int i = 0; i < fragment2.Length; i++)
        {
            float u = fragment2[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment2[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment2Force.Add(new Vector3(u / 10, v / 10, 0));
        }

        fragment3Force = new List<Vector3>();
        for (int i = 0; i < fragment3.Length; i++)
        {
            float u = fragment3[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment3[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment3Force.Add(new Vector3(u / 10, v / 10, 0));
            Destroy(fragment3[3].gameObject, 0.3f);
        }

        fragment4Force = new List<Vector3>();
        for (int i = 0; i < fragment2.Length; i++)
        {
            float u = fragment4[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment4[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment4Force.Add(new Vector3(u / 10, v / 10, 0));
        }

        fragment5Force = new List<Vector3>();
        for (int i = 0; i < fragment2.Length; i++)
        {
            float u = fragment5[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment5[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment5Force.Add(new Vector3(u / 10, v / 10, 0));
        }

        fragment6Force = new List<Vector3>();
        for (int i = 0; i < fragment5.Length; i++)
        {
            float u = fragment6[i].position.x - centerPos.x + Random.Range(-1f, 1f);
            float v = fragment6[i].position.y - centerPos.y + Random.Range(0f, 1f);
            fragment6Force.Add(new Vector3(u / 10, v / 10, 0));
        }

        // The shattered circle lasts only 0.3 s.
        Destroy(gameObject, 0.3f);
    }

    /// <summary>
    /// Force.y drops by deltaTime each frame as a gravity term; the parent moves 30 times the force
    /// per second and the piece spins -6000 times force.x degrees per second about Z. Force (0.06,
    /// 0.05) gives 1.8 and 1.5 units/s and -360 degrees/s; after 0.05 s force.y reaches 0 and the
    /// piece starts to fall.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < fragment1.Length; i++)
        {
            fragment1Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment1Parent[i].Translate(fragment1Force[i].x * Time.deltaTime * 30, fragment1Force[i].y * Time.deltaTime * 30, 0);
            fragment1[i].Rotate(0, 0, fragment1Force[i].x * Time.deltaTime * -6000);
        }

        for (int i = 0; i < fragment2.Length; i++)
        {
            fragment2Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment2Parent[i].Translate(fragment2Force[i].x * Time.deltaTime * 30, fragment2Force[i].y * Time.deltaTime * 30, 0);
            fragment2[i].Rotate(0, 0, fragment2Force[i].x * Time.deltaTime * -6000);
        }

        for (int i = 0; i < fragment3.Length; i++)
        {
            fragment3Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment3Parent[i].Translate(fragment3Force[i].x * Time.deltaTime * 30, fragment3Force[i].y * Time.deltaTime * 30, 0);
            fragment3[i].Rotate(0, 0, fragment3Force[i].x * Time.deltaTime * -6000);
        }

        for (int i = 0; i < fragment4.Length; i++)
        {
            fragment4Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment4Parent[i].Translate(fragment4Force[i].x * Time.deltaTime * 30, fragment4Force[i].y * Time.deltaTime * 30, 0);
            fragment4[i].Rotate(0, 0, fragment4Force[i].x * Time.deltaTime * -6000);
        }

        for (int i = 0; i < fragment5.Length; i++)
        {
            fragment5Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment5Parent[i].Translate(fragment5Force[i].x * Time.deltaTime * 30, fragment5Force[i].y * Time.deltaTime * 30, 0);
            fragment5[i].Rotate(0, 0, fragment5Force[i].x * Time.deltaTime * -6000);
        }

        for (int i = 0; i < fragment6.Length; i++)
        {
            fragment6Force[i] -= new Vector3(0, Time.deltaTime, 0);

            fragment6Parent[i].Translate(fragment6Force[i].x * Time.deltaTime * 30, fragment6Force[i].y * Time.deltaTime * 30, 0);
            fragment6[i].Rotate(0, 0, fragment6Force[i].x * Time.deltaTime * -6000);
        }
    }
}
