/*
 * Implements one gem in the minigame. Create builds it from a prefab, copying in the mesh and
 * material of a temporary rectangle. Chain search casts a ring of rays. Small gems recurse into
 * unclaimed same-element neighbours. A tapped big gem claims neighbours of any element plus every
 * free gem of its own element. Each claimed gem is appended to the minigame's destroyRunestone
 * list, moved to layer 8 and half-faded. Numbered claims also get an order number and a line.
 * Reset undoes this; ChangeToBigRunestone swaps in the larger look; initSplitEffect followed by
 * Split shatters the gem into four animated pieces.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrashFever_Runestone : MonoBehaviour
{
    //public fields
    public bool isBig;
    /// <summary>
    /// Marks membership in the current chain so no gem is added twice; cleared by
    /// ResetRaycastOnThisRunestone.
    /// </summary>
    public bool isRaycasted;

    public Element.ID element;

    public Rigidbody2D go_rb2d;
    public PolygonCollider2D go_polycollider2d;
    
    public tk2dTextMesh destroyNumberOrder;
    public MeshRenderer mr;

    public List<GameObject> linePath; //connected links to determine which runestones are destroyed.

    //fields for splitting effect
    public GameObject[] splittedPieces_GO = new GameObject[4];
    public Mesh[] splittedPieces_Mesh = new Mesh[4];
    public Animate_Vibrate animateVibrate;
    public Transform[] splittedPieces_T;
    AnimateOnce_ConstVelocitys splitAnimate;
    #region Create
    public static CrashFever_Runestone Create(Element.ID element, Material runestoneMaterial, PhysicsMaterial2D phymat, Transform runestonepoolT)
    {
        // Temporary quad, picked from the level-1 UV set by (int)element; only its material and
        // mesh are kept.
        GameObject runestone_temp = CreateRect.Create(0.66f, runestoneMaterial, MaterialLib.lv1GemUV[(int)element]);

        CrashFever_Runestone runestone = ((GameObject)Instantiate(Resources.Load("Prefab/CF_Runestone"))).GetComponent<CrashFever_Runestone>();
        runestone.element = element;

        //Mesh Initialisation
        runestone.mr = runestone.gameObject.AddComponent<MeshRenderer>();
        // Reading renderer.material yields a per-renderer copy, so each gem can change its own
        // alpha without touching other gems.
        runestone.mr.material = runestone_temp.GetComponent<MeshRenderer>().material;
        MeshFilter runestone_mf = runestone.gameObject.AddComponent<MeshFilter>();
        runestone_mf.mesh = runestone_temp.GetComponent<MeshFilter>().mesh;
        runestone.gameObject.name = element.ToString();

        runestone.gameObject.transform.parent = runestonepoolT;

        //PhysicsInit
        runestone.go_rb2d = runestone.gameObject.GetComponent<Rigidbody2D>();

        runestone.go_polycollider2d = runestone.gameObject.AddComponent<PolygonCollider2D>();
        runestone.go_polycollider2d.sharedMaterial = phymat;

        //Layer
        runestone.gameObject.layer = 8;
        
        runestone.linePath = new List<GameObject>();

        Destroy(runestone_temp); //Temporary rect used to extract the mesh data. So don't need it anymore.

        return runestone;
    }
    #endregion

    public void RaycastFromThis(bool firstRunestone)
    {
        // Only the tapped gem may use the big search; a big gem reached through recursion searches
        // like a small one.
        if (isBig == true && firstRunestone == true)
            BigRunestoneRaycast();
        else
        {
            SmallRunestoneRaycast();
            return;
        }
    }

    public void SmallRunestoneRaycast()
    {
        float rayAngleRotate = 360.0f / CrashFever_Minigame.instance.numofRaysForRaycast;

        float rotateAngle = 0.0f;

        // For example, a bounds width of 0.5 reaches 0.5 × 1.3 = 0.65.
        float rayCheckRange = this.go_polycollider2d.bounds.size.x * CrashFever_Minigame.instance.raycastDistanceMultiplierForSmallRunestone;
        int IgnoreRayLayer = 1 << 8;

        //Current raycasted runestone is all destroyed
        this.gameObject.layer = 8;


        IgnoreRayLayer = ~IgnoreRayLayer;

        List<Collider2D> hitRunestones = new List<Collider2D>();
        // Steps 0, 30, ... 330 for 12 rays; 360 itself is not cast.
        while (rotateAngle < 360)
        {
            Vector2 newRayForward = Quaternion.Euler(0, 0, rotateAngle) * Vector2.right;
            RaycastHit2D hit = Physics2D.Raycast(this.gameObject.transform.position, newRayForward, rayCheckRange, IgnoreRayLayer);
            if (hit.collider != null)
            {
                if (hit.collider.gameObject.GetComponent<CrashFever_Runestone>() != null
                    && hit.collider.gameObject.GetComponent<CrashFever_Runestone>().isRaycasted == false)
                {
                    if (hit.collider.gameObject.GetComponent<CrashFever_Runestone>().element == element)
                    {
                        CrashFever_Runestone hitRunestone = hit.collider.gameObject.GetComponent<CrashFever_Runestone>();
                        hitRunestones.Add(hit.collider);
                        // Marking happens at once, so later rays in this ring and the recursive
                        // searches skip the gem.
                        SetNextRaycastedRunestoneEffect(hitRunestone, true);
                    }
                }
            }
            rotateAngle += rayAngleRotate;
        }
        //foreach loop는 계속적으로 리스트의 끝에다 추가한다. 따라서 리스트의 콜렉션 갯수에 걸리게 된다.
        //그러니까 원본 컬렉션 사용하지 않게조심할것
        foreach (var item in hitRunestones)
        {
            // Depth-first: each neighbour finishes its own search before the next one starts,
            // which sets the chain order.
            item.gameObject.GetComponent<CrashFever_Runestone>().RaycastFromThis(false);
        }
    }
    /// <summary>
    /// Neighbours of any element are claimed without numbering and without further search;
    /// afterwards, every free gem of this gem's element on the board is claimed too.
    /// </summary>
    public void BigRunestoneRaycast()
    {
        float rayAngleRotate = 360.0f / CrashFever_Minigame.instance.numofRaysForRaycast;

        float rotateAngle = 0.0f;

        float rayCheckRange = this.go_polycollider2d.bounds.size.x * CrashFever_Minigame.instance.raycastDistanceMultiplierForBigRunestone;
        
        int IgnoreRayLayer = 1 << 8;


        IgnoreRayLayer = ~IgnoreRayLayer;

        while (rotateAngle < 360)
        {
            Vector2 newRayForward = Quaternion.Euler(0, 0, rotateAngle) * Vector2.right;
            RaycastHit2D hit = Physics2D.Raycast(this.gameObject.transform.position, newRayForward, rayCheckRange, IgnoreRayLayer);
            if (hit.collider != null)
            {
                // Colliders without a gem are skipped; a big gem chains neighbours of
                // any element.
                CrashFever_Runestone hitRunestone = hit.collider.gameObject.GetComponent<CrashFever_Runestone>();
                if (hitRunestone != null && hitRunestone.isRaycasted == false)
                {
                    SetNextRaycastedRunestoneEffect(hitRunestone, false);
                }
            }
            rotateAngle += rayAngleRotate;
        }

        for (int i = 0; i < CrashFever_Minigame.instance.runestonePoolList[element].Count; i++)
        {
            // The layer test skips gems on layer 8, which covers chain members.
            if (CrashFever_Minigame.instance.runestonePoolList[element][i].isRaycasted == false
                && CrashFever_Minigame.instance.runestonePoolList[element][i].gameObject.layer != 8)
            {
                SetNextRaycastedRunestoneEffect(CrashFever_Minigame.instance.runestonePoolList[element][i], false);
            }
        }
    }

    /// <summary>
    /// The order number is the chain size after the add, so the first gem is 1; the link runs from
    /// this gem, the finder, to the gem it found.
    /// </summary>
    public void SetNextRaycastedRunestoneEffect(CrashFever_Runestone runestone, bool numbering)
    {
        runestone.gameObject.layer = 8;
        CrashFever_Minigame.instance.destroyRunestone.Add(runestone);

        runestone.mr.material.color = new Color(runestone.mr.material.color.r,
                                                          runestone.mr.material.color.g,
                                                          runestone.mr.material.color.b,
                                                          0.5f);
        runestone.isRaycasted = true;
        if (numbering == true)
        {
            runestone.destroyNumberOrder.text = CrashFever_Minigame.instance.destroyRunestone.Count.ToString();
            CreateLinks(runestone.gameObject.transform);
        }

    }

    void CreateLinks(Transform endpoint)
    {
        LineRenderer lr = Instantiate(CrashFever_Minigame.runestoneLinePathT).GetComponent<LineRenderer>();
        lr.gameObject.transform.parent = this.gameObject.transform;
        lr.gameObject.transform.localPosition = new Vector3(0, 0, -1.0f); //z-layer for visibility
        // The end point is the found gem's offset from this gem; point 0 keeps its prefab value.
        lr.SetPosition(1, endpoint.position - this.gameObject.transform.position);
        lr.material.color = CrashFever_Minigame.pathColor[(int)element];

        linePath.Add(lr.gameObject);
    }
    public void ResetRaycastOnThisRunestone()
    {
        // Unity's equality makes this false once the object is destroyed, so calls on a shattered
        // gem do nothing.
        if (this != null)
        {
            isRaycasted = false;
            // Layer 0 makes the gem visible to neighbour rays again.
            this.gameObject.layer = 0;

            mr.material.color = new Color(mr.material.color.r,
                                                      mr.material.color.g,
                                                      mr.material.color.b,
                                                      1.0f);
            destroyNumberOrder.text = string.Empty;
            destroyNumberOrder.Commit();

            // This gem owns its link objects and destroys them, so a rebuilt chain draws fresh
            // lines.
            for (int i = 0; i < linePath.Count; i++)
            {
                Destroy(linePath[i]);
            }
            linePath.Clear();
        }
    }

    public void ChangeToBigRunestone()
    {
        // Clears chain state (layer, alpha, number, lines) before taking the level-2 look.
        ResetRaycastOnThisRunestone();

        isBig = true;

        GameObject runestone_temp = CreateRect.Create(0.66f, CrashFever_Minigame.instance.runestoneMaterial, MaterialLib.lv2GemUV[(int)element]);

        mr.material = runestone_temp.GetComponent<MeshRenderer>().material;
        this.gameObject.GetComponent<MeshFilter>().mesh = runestone_temp.GetComponent<MeshFilter>().mesh;
        // The big gem is sized at 0.8 instead of 0.5.
        this.gameObject.transform.localScale = CrashFever_Minigame.largeRunestoneScale;

        destroyNumberOrder.text = string.Empty;
        destroyNumberOrder.Commit();

        Destroy(runestone_temp);
    }

	// Use this for initialization
	void Start ()
    {
        isBig = false;
        isRaycasted = false;
    }
	void Update ()
    {
        destroyNumberOrder.transform.rotation = Quaternion.Euler(0, 0, 360.0f - this.gameObject.transform.rotation.z);
    }
    
    #region Split effect

    public void initSplitEffect(Transform parentT)
    {
        if (this != null)
        {
            animateVibrate = this.gameObject.AddComponent<Animate_Vibrate>().init(GUILibObject.width * 0.03f, 4, 0.03f);
            Float4 lv1uv = MathLib.TransformUV(MaterialLib.lv1GemUV[(int)element]);
            Float4 lv2uv = MathLib.TransformUV(MaterialLib.lv2GemUV[(int)element]);
            Float4 uv = isBig ? lv2uv : lv1uv;
            
            // Cut into a 2 × 2 grid, hence the four pieces; they stay hidden until Split.
            splittedPieces_T = ModifyMesh.Split(this.gameObject.transform, 2, 2, MaterialLib.puzzleAlpha35Mat, uv);
            for (int i = 0; i < 4; i++)
            {
                splittedPieces_T[i].localScale = isBig ? CrashFever_Minigame.largeRunestoneScale : CrashFever_Minigame.smallRunestoneScale;
                splittedPieces_T[i].eulerAngles = new Vector3(30.0f * UnityEngine.Random.value, 30.0f * UnityEngine.Random.value, 30.0f * UnityEngine.Random.value);
                // Parented under the pool transform, so the pieces outlive the gem, which is
                // destroyed right after Split.
                splittedPieces_T[i].parent = parentT;
                splittedPieces_GO[i] = splittedPieces_T[i].gameObject;
                splittedPieces_GO[i].SetActive(false);
                splittedPieces_Mesh[i] = splittedPieces_GO[i].GetComponent<MeshFilter>().mesh;
            }
            splitAnimate = AniLib.Animate2DExplodeInit(splittedPieces_T, 8.0f, 0.03f);
        }
    }
    public void Split()
    {
        if (this != null)
        {
            int index = (int)element;

            for (int i = 0; i < 4; i++)
            {
                // Pieces start at the gem's current position; the animation is driven by
                // UpdateControl and destroys them after 0.33 s.
                splittedPieces_T[i].position = this.gameObject.transform.position;
                splittedPieces_GO[i].SetActive(true);
            }

            UpdateControl.myEvent += splitAnimate.UpdatePosition;
            splitAnimate.updateFunction = splitAnimate.UpdatePosition;
            splitAnimate.CreateEnd(0.33f, AniEndAction.DESTROY);
        }
    }
    #endregion
}
