/*
 * Builds and animates a grid of puzzle blocks and the masks that reveal it around a minigame.
 * _PreInitResources creates two root transforms, two copies of a puzzle mask (one turned 180°)
 * centred on the floor button's height, four corner masks, a left/right mask pair, and a
 * six-column block grid. _Create puts every mask back to its starting pose. _PreStart shows the
 * extra blocks and runs _PreStartGame2, which spreads the inner masks, tilts the corner masks,
 * then drives the two puzzle masks apart vertically before starting the time bar.
 * _PreInitResources must run first, because every later step uses the transforms and targetPos it
 * sets.
 */
using UnityEngine;

public class CommonSpecialMiniGame : MiniGame {
    /// <summary>
    /// Root for the masks and the first 48 blocks; it is destroyed and rebuilt on each
    /// _PreInitResources and destroyed in _DestroyAll.
    /// </summary>
    protected Transform destroyEachGameplayT;//包括puzzle blocks
    /// <summary>
    /// Root for blocks with index 48 and up; it is only toggled active between minigames, not
    /// rebuilt.
    /// </summary>
    protected Transform disableEachMiniGameT;
    //puzzle block也分前後2部分, 前部分是這次game可見, 後部分是之前的minigame遺留
    protected Transform puzzleBlockMaskT;//用來mask消失中的puzzle blocks
    protected Transform puzzleBlockMaskT2;//用來mask遺留的puzzle blocks
    //遺留部分mask
    Transform maskT, maskT1, maskT2, maskT3;
    //遊戲中puzzle block mask
    Transform leftMaskT, rightMaskT;
    /// <summary>
    /// Floor button position plus the camera offset, computed once in _PreInitResources; _Create
    /// reuses it without recomputing.
    /// </summary>
    Vector3 targetPos;

    protected override void _PreInitResources () {
        // Earlier roots are destroyed first, so repeated calls do not stack copies; every mask
        // hangs under destroyEachGameplayT and goes with it.
        if (destroyEachGameplayT != null) {
            GameObject.Destroy (destroyEachGameplayT.gameObject);
        }
        destroyEachGameplayT = new GameObject ().transform;
        if (disableEachMiniGameT != null) {
            GameObject.Destroy (disableEachMiniGameT.gameObject);
        }
        disableEachMiniGameT = new GameObject ().transform;
        puzzleBlockMaskT = ((GameObject)GameObject.Instantiate (Resources.Load ("MiniGame/puzzleMask"))).transform;
        puzzleBlockMaskT.parent = destroyEachGameplayT;
        puzzleBlockMaskT.position = new Vector3 (camControl.camPos.x, camControl.camPos.y, 10);
        puzzleBlockMaskT2 = ((GameObject)GameObject.Instantiate (Resources.Load ("MiniGame/puzzleMask"))).transform;
        puzzleBlockMaskT2.parent = destroyEachGameplayT;
        puzzleBlockMaskT2.position = new Vector3 (camControl.camPos.x, camControl.camPos.y, 10);
        // Turning the second mask 180° about z makes it face the opposite way from the first.
        puzzleBlockMaskT2.eulerAngles = new Vector3 (0, 0, 180);
        targetPos = MiniGame_FloorAttribute.instance.buttonT.position + MiniGameHandler.miniGameCameraOffset;
        puzzleBlockMaskT2.position = new Vector3 (puzzleBlockMaskT2.position.x, targetPos.y, puzzleBlockMaskT2.position.z);
        puzzleBlockMaskT.position = new Vector3 (puzzleBlockMaskT.position.x, targetPos.y, puzzleBlockMaskT.position.z);
        //init 遺留部分mask
        GameObject go = (GameObject)Resources.Load ("MiniGame/objMask");
        maskT = GameObject.Instantiate (go).transform;
        maskT1 = GameObject.Instantiate (go).transform;
        maskT2 = GameObject.Instantiate (go).transform;
        maskT3 = GameObject.Instantiate (go).transform;
        tk2dUIMask mask;
        mask = maskT.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.UpperLeft;
        mask.Build ();
        mask = maskT1.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.LowerLeft;
        mask.Build ();
        mask = maskT2.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.LowerRight;
        mask.Build ();
        mask = maskT3.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.UpperRight;
        mask.Build ();
        // Corner masks sit 5 units left or right of targetPos and rotateMaskYOffSet above or below
        // it, 99 units nearer the camera in z. Positions are set before parenting, and assigning
        // Transform.parent keeps world position, so they stay put. The lower pair goes under the
        // turned mask, the upper pair under the other.
        maskT.position = new Vector3 (targetPos.x - 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT1.position = new Vector3 (targetPos.x - 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT2.position = new Vector3 (targetPos.x + 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT3.position = new Vector3 (targetPos.x + 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT.parent = puzzleBlockMaskT2;
        maskT3.parent = puzzleBlockMaskT2;
        maskT1.parent = puzzleBlockMaskT;
        maskT2.parent = puzzleBlockMaskT;
        //init 遊戲中 puzzle block mask
        rightMaskT = GameObject.Instantiate (go).transform;
        leftMaskT = GameObject.Instantiate (go).transform;
        mask = leftMaskT.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.MiddleRight;
        mask.Build ();
        mask = rightMaskT.gameObject.GetComponent<tk2dUIMask> ();
        mask.anchor = tk2dBaseSprite.Anchor.MiddleLeft;
        mask.Build ();
        rightMaskT.position = new Vector3 (targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
        leftMaskT.position = new Vector3 (targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
        rightMaskT.parent = puzzleBlockMaskT;
        leftMaskT.parent = puzzleBlockMaskT;
        // Slice backgrounds get 54 blocks, others 48; with six columns that is a ninth row or
        // exactly eight rows.
        if (miniGameUI.background == MiniGameUI.Background.Slice) {
            CreatePuzzleBoard (54);
        } else {
            CreatePuzzleBoard (48);
        }
    }

    protected override void _Create () {

        //reset puzzleBlockMaskT
        puzzleBlockMaskT2.position = new Vector3 (puzzleBlockMaskT2.position.x, targetPos.y, puzzleBlockMaskT2.position.z);
        puzzleBlockMaskT.position = new Vector3 (puzzleBlockMaskT.position.x, targetPos.y, puzzleBlockMaskT.position.z);

        //reset maskT
        maskT.eulerAngles = new Vector3 (0, 0, 0);
        maskT1.eulerAngles = new Vector3 (0, 0, 0);
        maskT2.eulerAngles = new Vector3 (0, 0, 0);
        maskT3.eulerAngles = new Vector3 (0, 0, 0);
        maskT.position = new Vector3 (targetPos.x - 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT1.position = new Vector3 (targetPos.x - 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT2.position = new Vector3 (targetPos.x + 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        maskT3.position = new Vector3 (targetPos.x + 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
        rightMaskT.position = new Vector3 (targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
        leftMaskT.position = new Vector3 (targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
    }

    protected override void _PreStart () {
        //所有puzzle block出現
        disableEachMiniGameT.gameObject.SetActive (true);
        // The coroutine runs on CoroutineControl.instance, not on this object.
        CoroutineControl.instance.StartCoroutine (_PreStartGame2 ());
    }

    protected override void _Start () {

    }

    protected override void _DestroyForEachMiniGame () {
        // Only the ninth-row blocks are hidden; the 48 main blocks stay until their root is
        // destroyed.
        disableEachMiniGameT.gameObject.SetActive (false);
    }

    protected override void _DestroyAll () {
        if (destroyEachGameplayT != null) {
            GameObject.Destroy (destroyEachGameplayT.gameObject);
        }
        if (disableEachMiniGameT != null) {
            GameObject.Destroy (disableEachMiniGameT.gameObject);
        }
    }

    /// <summary>
    /// Curve callback that writes the value straight into puzzleBlockMaskT's y; isEnd is left
    /// unchanged.
    /// </summary>
    private void cwn (float v, ref bool isEnd) {
        Vector3 pos = puzzleBlockMaskT.position;
        pos.y = v;
        puzzleBlockMaskT.position = pos;
    }
    const float rotateMaskYOffSet = 0.008f;

    protected void StartEndMiniGame () {
        // After End(0.5f), puzzleBlockMaskT sweeps from 0.4 above the top of the camera view to
        // 0.4 below its bottom in 0.6 s.
        End (0.5f);

        AniLib.Self_AniCurve (cwn, new Keyframe[] {
            new Keyframe (0f, camControl.bottom + camControl.height + 0.4f),
            new Keyframe (0.6f, camControl.bottom - 0.4f)
        });
    }

    System.Collections.IEnumerator _PreStartGame2 () {
        // Local y values are taken before animating, so the tilt curve offsets from them instead
        // of compounding.
        float y1 = maskT.localPosition.y;
        float y2 = maskT1.localPosition.y;
        float y3 = maskT2.localPosition.y;
        float y4 = maskT3.localPosition.y;
        // Over 0.25 s, v goes 0 to 1; right x becomes targetPos.x·(1+v), left targetPos.x·(1−v).
        // With targetPos.x = 2, at the end right sits at 4 and left at 0.
        AniLib.Self_AniCurve ((float v, ref bool isEnd) => {
            rightMaskT.position = new Vector3 (targetPos.x + (targetPos.x * v), targetPos.y, rightMaskT.position.z);
            leftMaskT.position = new Vector3 (targetPos.x - (targetPos.x * v), targetPos.y, leftMaskT.position.z);
        }, new Keyframe[] { new Keyframe (0f, 0f), new Keyframe (0.25f, 1f) });
        //遺留
        AniLib.Self_AniCurve ((float v, ref bool isEnd) => {
            maskT.localPosition = new Vector3 (maskT.localPosition.x, y1 - v * 0.1f, maskT.localPosition.z);
            maskT3.localPosition = new Vector3 (maskT3.localPosition.x, y4 - v * 0.1f, maskT3.localPosition.z);
            maskT1.localPosition = new Vector3 (maskT1.localPosition.x, y2 + v * 0.1f, maskT1.localPosition.z);
            maskT2.localPosition = new Vector3 (maskT2.localPosition.x, y3 + v * 0.1f, maskT2.localPosition.z);
            // Scaling comes after the position lines, so positions use v in 0..1 and rotations get
            // up to 30°, with alternating sign per corner.
            v *= 30f;
            maskT.eulerAngles = new Vector3 (0, 0, -v);
            maskT1.eulerAngles = new Vector3 (0, 0, v);
            maskT2.eulerAngles = new Vector3 (0, 0, -v);
            maskT3.eulerAngles = new Vector3 (0, 0, v);
        }, new Keyframe[] { new Keyframe (0f, 0f), new Keyframe (0.15f, 0f), new Keyframe (0.75f, 1f) });
        // The 0.35 s wait lets the inner masks finish and the corner tilt get under way before the
        // vertical sweep.
        yield return new WaitForSeconds (0.35f);
        // Let C be the button y plus the camera offset. puzzleBlockMaskT2 moves from C down to 0.4
        // below the camera bottom in 0.9 s, and puzzleBlockMaskT is mirrored at 2C − v. With C = 1
        // and bottom −5, they end at −5.4 and 7.4.
        AniLib.Self_AniCurve ((float v, ref bool isEnd) => {
            Vector3 pos = puzzleBlockMaskT2.position;
            pos.y = v;
            puzzleBlockMaskT2.position = pos;
            pos = puzzleBlockMaskT.position;
            pos.y = (MiniGame_FloorAttribute.instance.buttonT.position.y + MiniGameHandler.miniGameCameraOffset.y) * 2f - v;
            puzzleBlockMaskT.position = pos;
        }, new Keyframe[] {
            new Keyframe (0f, MiniGame_FloorAttribute.instance.buttonT.position.y + MiniGameHandler.miniGameCameraOffset.y),
            new Keyframe (0.9f, camControl.bottom - 0.4f)
        }).CreateEnd (AniEndAction.Invoke, (t) => {
            AniLib.Self_AniCurve ((float v, ref bool isEnd) => {
            }, new Keyframe[] { new Keyframe (0f, 0.29803923f), new Keyframe (0.3f, 1f) });
            // The time bar animation starts only once the vertical sweep has ended.
            miniGameUI.PlayTimeBarAni ();
        });
    }


    protected void CreatePuzzleBoard (int numPuzzleBoard) {
        // A copy of the board's shared material gets the shader change, so the board renderer
        // keeps its own; every block shares this copy.
        Material targetMat = new Material (Puzzle.boardT_Renderer.sharedMaterial);
        targetMat.shader = ShaderLib.normalShader;
        for (int i = 0; i < numPuzzleBoard; i++) {
            CreatePuzzleBlock (i, targetMat);
        }
    }

    void CreatePuzzleBlock (int index, Material mat) {
        // Fraction of camera height that shifts the whole grid vertically, about −1/18 of the
        // view.
        float height = -0.055555556f;
        // One sixth of camera width, so six columns span the view; rows use the same step, giving
        // square cells.
        float width = 0.16666667f * camControl.width;
        int numNewPuzzleX = 6;
        int numNewPuzzleY = 8;
        // Row-major layout: index 13 gives column 1, row 2.
        int x = index % numNewPuzzleX;
        int y = index / numNewPuzzleX;
        Transform newT;
        // Checkerboard: cells whose row and column share parity take atlas column 1, the others
        // column 2, using the same vertical UV band.
        if ((y % 2 == 0) == (x % 2 == 0)) {
            int underIndex = 1;
            newT = CreateRect.Create (width / 2, mat,
            new Vector2[] {
                new Vector2 (underIndex/6f, 0.43125f),
                new Vector2 (underIndex/6f, 0.596875f),
                new Vector2 ((underIndex+1)/6f, 0.596875f),
                new Vector2 ((underIndex+1)/6f, 0.43125f)
            }).transform;
        } else {
            int underIndex = 2;
            newT = CreateRect.Create (width / 2, mat,
                new Vector2[] {
                    new Vector2 (underIndex/6f, 0.43125f),
                    new Vector2 (underIndex/6f, 0.596875f),
                    new Vector2 ((underIndex+1)/6f, 0.596875f),
                    new Vector2 ((underIndex+1)/6f, 0.43125f)
                }).transform;
        }
        // −numNewPuzzleX / 2 is integer −3, so columns are centred: x = 0 lands 2.5 widths left of
        // the camera, x = 5 lands 2.5 widths right. Rows start 3.5 widths below centre, and row 8
        // sits 4.5 widths above it.
        float posX = camControl.camPos.x + (-numNewPuzzleX / 2 + x + 0.5f) * width;
        float posY = camControl.camPos.y + camControl.height * height + (-numNewPuzzleY / 2 + y + 0.5f) * width;
        newT.position = new Vector3 (posX, posY, 5f);
        // Index 48 and up is the ninth row, which exists only for Slice backgrounds.
        if (index >= 48) {
            newT.parent = disableEachMiniGameT;

        } else {
            newT.parent = destroyEachGameplayT;
        }
    }

}
