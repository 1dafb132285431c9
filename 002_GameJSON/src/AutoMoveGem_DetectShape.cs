/*
 * Finds groups of same-element gems on the six-column puzzle grid that match a fixed set of shape
 * templates and their rotations, then shows the groups as a hint. Init adds the rotated templates
 * once, and Check rescans the board into shapeInstance. FilterAvailableShapeByPath keeps the
 * shapes whose cells the player's path entered and left in a template's directions, and it also
 * sets each kept shape's matchedPath and cached arrow path. MergeShapes and
 * ExtendFlashForSingleLine can then grow those shapes. CreateHintArrow draws one arrow per shape,
 * and it must run before StartFlash, because Flashing indexes arrowT in step with shapeInstance.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// <para>Usage:</para>
/// <para>.Check() to calculate the shape</para>
/// <para>.StartFlash() to start flashing</para>
/// </summary>
public class AutoMoveGem_DetectShape : MonoBehaviour {

    /// <summary>
    /// Flashing passes half of this value, 0.75 s, to Flash3 as the animation loop time.
    /// </summary>
    const float flashingSpeed = 1.5f;

    /// <summary>
    /// Awake fills flashShader by name. Shader.Find returns null when no shader has that name, and
    /// Flash3 then falls back to ShaderLib.monsterFlashShader. beforeFlashShader3 holds the shader
    /// of the first flashed renderer so that UnFlash3 can put it back.
    /// </summary>
    Shader flashShader, beforeFlashShader3;

    /// <summary>
    /// flashingR3 and flashingAni3 are parallel, one entry per flashing renderer. flashingR3 is
    /// null while nothing is flashing, and UnFlash3 and Flash3 both test that.
    /// </summary>
    Renderer[] flashingR3;
    Animate_Color[] flashingAni3;
    bool[] blocked;

    void Awake() {
        flashShader = Shader.Find("Custom/Flash");
    }
    /// <summary>
    /// Converts grid indices to the world positions of their gems, moved 10 units toward negative
    /// z.
    /// </summary>
    Vector3[] GetGemPos(int[] gemPos) {
        Vector3[] tgemPos = new Vector3[gemPos.Length];
        for (int i = 0; i < gemPos.Length; i++) {
            tgemPos[i] = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position + new Vector3(0, 0, -10);
        }
        return tgemPos;
    }
    /// <summary>
    /// After CreateHintArrow these run parallel to shapeInstance: arrowT[i] is the drawn arrow for
    /// shape i, and arrowElement[i] is that shape's element code, used to pick its arrow colour.
    /// </summary>
    Transform[] arrowT = new Transform[0];
    int[] arrowElement = new int[0];

    /// <summary>
    /// Check clears and refills this list, FilterAvailableShapeByPath replaces it, and MergeShapes
    /// rebuilds it without its merged entries.
    /// </summary>
    public List<ShapeInstance> shapeInstance = new List<ShapeInstance>(20);

    /// <summary>
    /// Builds a hint arrow under a new root transform. Each step of gemPos except the last gets a
    /// square at its gem and a bar to the next gem, and the last gem gets a triangle head. Every
    /// piece is on layer 8 and is given the same material instance, so one tint of that material
    /// colours the whole arrow.
    /// </summary>
    public Transform DrawArrow(int[] gemPos, float arrowHalfWidth = 0.05f) {
        Material mat = new Material(ShaderLib.pureCoverShader);
        mat.color = new Color(1, 1, 1, 0.15f);
        Transform root = new GameObject().transform;
        GameObject rect;
        Transform rectT;

        for (int i = 0; i < gemPos.Length; i++) {
            if (i < gemPos.Length - 1) {
                //draw a node
                rect = CreateRect.Create(arrowHalfWidth, mat);
                rect.layer = 8;
                rectT = rect.transform;
                rectT.position = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position;
                rectT.parent = root;

                // A shared column means a vertical bar. The bar's length argument is half the gap
                // between the two gems minus arrowHalfWidth; for gems 1.0 apart with the default
                // width that gives 0.45.
                if (PuzzleGem.findXPos(gemPos[i]) == PuzzleGem.findXPos(gemPos[i + 1])) {
                    //vertical line
                    rect = CreateRect.Create(arrowHalfWidth, Mathf.Abs(Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position.y -
                        Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position.y) / 2f - arrowHalfWidth, mat);
                } else {
                    //horizontal line
                    rect = CreateRect.Create(Mathf.Abs(Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position.x -
                        Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position.x) / 2f - arrowHalfWidth, arrowHalfWidth, mat);
                }
                rect.layer = 8;
                rectT = rect.transform;
                // The bar is centred on the midpoint between the two gems.
                rectT.position = (Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position + Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position) / 2f;
                rectT.parent = root;
            } else {
                //arrow
                rect = CreateMesh.CreatePoly(new Vector3[] { new Vector3(-arrowHalfWidth * 2, arrowHalfWidth, 0), new Vector3(arrowHalfWidth * 2, arrowHalfWidth, 0), new Vector3(0, -arrowHalfWidth, 0) }, mat);
                rect.layer = 8;
                rectT = rect.transform;
                // A change of column means a horizontal last step: a rising x turns the tip by +90
                // degrees to +x, and a falling x turns it by -90 degrees. In the same column, a
                // falling findYPos turns it by 180 degrees, and any other case leaves it
                // unrotated.
                if (PuzzleGem.findXPos(gemPos[i]) != PuzzleGem.findXPos(gemPos[i - 1])) {
                    if (PuzzleGem.findXPos(gemPos[i]) > PuzzleGem.findXPos(gemPos[i - 1])) {
                        rectT.eulerAngles = new Vector3(0, 0, 90);
                    } else {
                        rectT.eulerAngles = new Vector3(0, 0, -90);
                    }
                } else {
                    if (PuzzleGem.findYPos(gemPos[i]) < PuzzleGem.findYPos(gemPos[i - 1])) {
                        rectT.eulerAngles = new Vector3(0, 0, 180);
                    }
                }
                rectT.position = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position;
                rectT.parent = root;
            }
        }

        // The whole arrow is moved to z -21, in front of the gems.
        root.position += new Vector3(0, 0, -21);
        return root;
    }

    #region 3
    /// <summary>
    /// Animate color of renderer with its own material only.
    /// </summary>
    /// <param name='r'>The renderer to be flash</param>
    /// <param name='unFlash'>True to call UnFlash() first</param>
    /// <param name='aniLoopTime'>Animation loop time in seconds</param>
    /// <param name='rgbColor'>Pure color of animation [0..1]</param>
    protected void Flash3(Renderer[] r, bool unFlash, float aniLoopTime, Shader overrideShader, Color rgbColor, float flashAlpha) {
        // Restoring here, before beforeFlashShader3 is overwritten, is what returns the previous
        // group to its own shader.
        if (flashingR3 != null && unFlash) {	//flashing
            UnFlash3();
        }

        flashingR3 = new Renderer[r.Length];

        // The shader is read before the override below changes it. UnFlash3 gives every renderer
        // in the group this first renderer's shader.
        beforeFlashShader3 = r[0].sharedMaterial.shader;
        flashingR3 = new Renderer[r.Length];
        flashingAni3 = new Animate_Color[r.Length];

        for (int i = 0; i < r.Length; i++) {
            flashingR3[i] = r[i];

            // In Unity, reading Renderer.material makes a per-renderer copy, so the override
            // leaves the shared asset alone. From then on, sharedMaterial in UnFlash3 refers to
            // that copy.
            if (overrideShader != null)
                r[i].material.shader = overrideShader;
            else
                r[i].material.shader = ShaderLib.monsterFlashShader;

            if (unFlash) {	//play once
                flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(new Color[] {
                    new Color(rgbColor.r, rgbColor.g, rgbColor.b, 1),
                    new Color(rgbColor.r, rgbColor.g, rgbColor.b, flashAlpha)
                }, aniLoopTime, CurveMode.ZigZag, -1, AniEndAction.Destory);
                flashingAni3[i].aniEndAction = AniEndAction.ReversePlay;
            } else {	//loop
                flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>().init(new Color[] {
                    new Color(rgbColor.r, rgbColor.g, rgbColor.b, 1),
                    new Color(rgbColor.r, rgbColor.g, rgbColor.b, flashAlpha)
                }, aniLoopTime, CurveMode.ZigZag, aniLoopTime * 2, AniEndAction.ReversePlay);
            }
        }
    }

    /// <summary>
    /// Puts the saved shader back on each flashed renderer, resets its colour to white and ends its
    /// animator. It returns at once when nothing is flashing.
    /// </summary>
    protected void UnFlash3() {
        if (flashingR3 == null)
            return;

        for (int i = 0; i < flashingR3.Length; i++) {
            flashingR3[i].sharedMaterial.shader = beforeFlashShader3;
            flashingR3[i].sharedMaterial.color = Color.white;
            flashingAni3[i].endBehaviour();

            flashingR3[i] = null;
        }

        //add for recursive flooding
        flashingR3 = null;
    }

    /// <summary>
    /// Restarts the hint cycle: any running Flashing coroutine is stopped first, and nothing starts
    /// when no shape is left. arrowT must already hold one arrow per shape.
    /// </summary>
    public void StartFlash() {
        StopAllCoroutines();
        if (shapeInstance.Count == 0)
            return;

        StartCoroutine(Flashing());
    }

    /// <summary>
    /// Replaces the old arrows with one per shape, each drawn from the shape's cached or newly
    /// computed arrow path. Drawing comes first because CreateArrowArray sets pathInPoint, which
    /// the sort below uses as its key.
    /// </summary>
    public void CreateHintArrow(int[] path) {
        for (int i = 0; i < arrowT.Length; i++) {
            UnityEngine.Object.Destroy(arrowT[i].gameObject);
        }
        arrowT = new Transform[shapeInstance.Count];
        arrowElement = new int[shapeInstance.Count];
        for (int i = 0; i < arrowT.Length; i++) {
            arrowT[i] = DrawArrow(shapeInstance[i].CreateArrowArray(path));
        }

        // Exchange sort by the position of each shape's pathInPoint in the path, earliest first.
        // Each arrow is swapped along with its shape so the two arrays stay paired.
        for (int i = 0; i < shapeInstance.Count; i++) {
            for (int j = i + 1; j < shapeInstance.Count; j++) {
                // For example, if shape 0 enters the path at step 7 and shape 1 at step 3, they
                // swap and shape 1 is flashed first.
                if (System.Array.IndexOf(path, shapeInstance[j].pathInPoint) < System.Array.IndexOf(path, shapeInstance[i].pathInPoint)) {
                    ShapeInstance tswap = shapeInstance[i];
                    shapeInstance[i] = shapeInstance[j];
                    shapeInstance[j] = tswap;
                    UtilLib.Swap(ref arrowT[i], ref arrowT[j]);
                }
            }
        }

        // The element codes are read after the sort so that they line up with the reordered shapes
        // and arrows.
        for (int i = 0; i < arrowT.Length; i++) {
            arrowElement[i] = shapeInstance[i].GetElement();
        }
    }

    /// <summary>
    /// Endless loop that lights one shape at a time in sorted order. Each step flashes the shape's
    /// gems, dims the previous arrow, colours the current arrow with its element colour, and waits
    /// 1.55 s.
    /// </summary>
    public IEnumerator Flashing() {
        while (true) {
            for (int i = 0; i < shapeInstance.Count; i++) {
                // lastIndex wraps, so at i = 0 the arrow of the last shape is dimmed. With only
                // one shape, lastIndex equals i: that arrow is dimmed and then recoloured straight
                // away.
                int lastIndex = i - 1;
                if (lastIndex < 0)
                    lastIndex = shapeInstance.Count - 1;
                Renderer[] r = new Renderer[shapeInstance[i].indexRepresentTheShape.Length];
                for (int j = 0; j < r.Length; j++) {
                    r[j] = Puzzle.instance.puzzleGems[shapeInstance[i].indexRepresentTheShape[j]].myR;
                }
                int element = shapeInstance[i].GetElement();
                Color color = Color.white;
                float flashAlpha = 0.2f;
                // Element code 1 gives blue at alpha 0.5, codes 2, 4 and 5 give red, 3 gives
                // green, and 6 gives red at alpha 0.4. Any other code keeps white with alpha 0.2.
                switch (element) {
                    case 1:
                        color = new Color(0, 0, 1);
                        flashAlpha = 0.5f;
                        break;
                    case 2:
                        color = new Color(1, 0, 0);
                        break;
                    case 3:
                        color = new Color(0, 1, 0);
                        break;
                    case 4:
                        color = new Color(1, 0, 0);
                        break;
                    case 5:
                        color = new Color(1, 0, 0);
                        break;
                    case 6:
                        color = new Color(1, 0, 0);
                        flashAlpha = 0.4f;
                        break;
                }
                // unFlash is true, so the previous shape is restored before this one starts
                // flashing.
                Flash3(r, true, flashingSpeed * 0.5f, flashShader, color, flashAlpha);
                arrowT[lastIndex].GetComponentInChildren<Renderer>().sharedMaterial.color = new Color(1, 1, 1, 0.1f);
                Color arrowColor = Element.ELEMENTCOLOR[arrowElement[i]];
                arrowT[i].GetComponentInChildren<Renderer>().sharedMaterial.color = arrowColor;
                // The wait is slightly longer than two of the 0.75 s animation loops.
                yield return new WaitForSeconds(1.55f);

            }
        }
    }

    /// <summary>
    /// Stops the cycle, restores the flashed gems and destroys every arrow. arrowElement is left as
    /// it is.
    /// </summary>
    public void EndFlash() {
        StopAllCoroutines();
        UnFlash3();
        for (int i = 0; i < arrowT.Length; i++) {
            GameObject.Destroy(arrowT[i].gameObject);
        }
        arrowT = new Transform[0];

    }
    #endregion

    /// <summary>
    /// Lets each remaining shape pull in further same-element cells along its row or column; see
    /// ShapeInstance.ExtendFlashForSingleLine.
    /// </summary>
    public void ExtendFlashForSingleLine(int[][] pathDirMap) {
        for (int i = 0; i < shapeInstance.Count; i++) {
            shapeInstance[i].ExtendFlashForSingleLine(pathDirMap);
        }
    }

    /// <summary>
    /// Folds together shapes of the same element whose arrow paths share any index. The surviving
    /// shape takes the other's cells and path, and the list is then compacted.
    /// </summary>
    public void MergeShapes(int[] path) {
        for (int i = 0; i < shapeInstance.Count; i++) {
            for (int j = 0; j < shapeInstance.Count; j++) {
                // j runs over the whole list rather than only i + 1 onward, so either shape of a
                // pair can be the survivor, depending on which index comes first.
                if (i != j && shapeInstance[i] != null && shapeInstance[j] != null &&
                    shapeInstance[i].GetElement() == shapeInstance[j].GetElement() &&
                    ArrayLib.HaveMutualElement(shapeInstance[i].CreateArrowArray(path), shapeInstance[j].CreateArrowArray(path))) {
                    shapeInstance[i].MergeShapeWithIncompleteMatch(shapeInstance[j], path);
                    // Nulling the absorbed shape keeps it out of every later comparison in both
                    // loops.
                    shapeInstance[j] = null;
                }
            }
        }
        // The list is rebuilt from the non-null entries only.
        shapeInstance = new List<ShapeInstance>(ArrayLib.RemoveNull(shapeInstance.ToArray()));
    }

    /// <summary>
    /// pathDirMap[0][cell] and pathDirMap[1][cell] hold the direction in which the path entered and
    /// left each grid cell. A shape is kept for a template pattern p when every cell's entry
    /// direction equals the pattern's and its exit direction equals the pattern's or the pattern
    /// has 5 there.
    /// </summary>
    public void FilterAvailableShapeByPath(int[][] pathDirMap, int[] path) {
        int[] inPath = pathDirMap[0];
        int[] outPath = pathDirMap[1];

        List<ShapeInstance> properShape = new List<ShapeInstance>(20);

        for (int i = 0; i < shapeInstance.Count; i++) {
            for (int p = 0; p < shapeInstance[i].inPath.Length; p++) {
                for (int j = 0; j < shapeInstance[i].inPath[p].Length; j++) {
                    // A template 0 must meet a 0 in pathDirMap, so a pattern can also require that
                    // a cell was not entered.
                    if (inPath[shapeInstance[i].indexRepresentTheShape[j]] == shapeInstance[i].inPath[p][j] &&
                        (outPath[shapeInstance[i].indexRepresentTheShape[j]] == shapeInstance[i].outPath[p][j] || shapeInstance[i].outPath[p][j] == 5)) {
                        continue;
                    } else {
                        goto nextDirs;
                    }
                }
                properShape.Add(shapeInstance[i]);
                // matchedPath records which pattern matched, and CreateArrowArray indexes the
                // template's directions and path lengths by it.
                shapeInstance[i].matchedPath = p;
            nextDirs:;
            }
        }

        shapeInstance = properShape;

        // Called for its side effects: it caches selfPath and pathInPoint, which merging,
        // extension and arrow drawing read.
        for (int i = 0; i < shapeInstance.Count; i++) {
            shapeInstance[i].CreateArrowArray(path);
        }
    }

    #region Check Shape
    /// <summary>
    /// Appends the three rotations of every base template. The first rotation of base template i
    /// goes to slot base + i, the second to 2·base + i and the third to 3·base + i. With seven base
    /// shapes, the rotations of shape 2 land in slots 9, 16 and 23.
    /// </summary>
    public void Init() {
        int baseShapeCount = allShapes.Length;
        allShapes = ArrayLib.AddCapacity(allShapes, allShapes.Length * 3);
        // GetRotatedShapes reads GridRotationCal.lastInstance, so this six-wide calculator must be
        // created before the loop.
        new GridRotationCal(6);
        for (int i = 0; i < baseShapeCount; i++) {
            ShapeTemplate[] rotated = allShapes[i].GetRotatedShapes();
            allShapes[baseShapeCount + i] = rotated[0];
            allShapes[baseShapeCount * 2 + i] = rotated[1];
            allShapes[baseShapeCount * 3 + i] = rotated[2];
        }
    }

    /// <summary>
    /// Rebuilds shapeInstance from scratch by trying every template at every position.
    /// </summary>
    public void Check() {
        shapeInstance.Clear();
        for (int i = 0; i < allShapes.Length; i++) {
            CheckShape(allShapes[i]);
        }
    }

    /// <summary>
    /// Slides the template's bounding box over every position where it fits on the board. A
    /// position is added when all of the shape's cells hold the same element as its first cell.
    /// </summary>
    void CheckShape(ShapeTemplate shape) {
        int width = shape.width;
        int height = shape.height;
        int[] shapeIndex = shape.indexRepresentTheShape;
        // For a template 2 wide, x runs 0 to 4. startIndex is the top-left corner of the box, and
        // the normalised template offsets are added to it.
        for (int x = 0; x <= 6 - width; x++) {
            for (int y = 0; y <= Puzzle.vertLineCount - height; y++) {
                int startIndex = y * 6 + x;
                int element = Puzzle.instance.puzzleGems[startIndex + shapeIndex[0]].element;
                for (int i = 1; i < shapeIndex.Length; i++) {
                    if (Puzzle.instance.puzzleGems[startIndex + shapeIndex[i]].element != element) {
                        goto nextPos;
                    }
                }
                AddValidShape(shape, startIndex);
            nextPos:;
            }
        }
    }

    int FindNearestLineIndex(int startPos) {
        return 0;
    }

    void AddValidShape(ShapeTemplate shape, int startIndex) {
        shapeInstance.Add(new ShapeInstance(shape, startIndex));
    }


    #region shape

    /// <summary>
    /// Base templates. Each one gives its cells as indices in a six-wide grid, one packed in/out
    /// direction code per cell for each accepted path pattern, and a path length per pattern.
    /// </summary>
    ShapeTemplate[] allShapes = new ShapeTemplate[]{
        new ShapeTemplate(new int[]{6,0,1}, 
            new int[][]{ new int[]{ 257, 513, 1282 }, 
                new int[]{ 1283, 772, 1028 },
                new int[]{ 1283, 770, 0 },
                new int[]{ 0, 515, 1282 }},
            new int[]{4, 4, 3, 3}
            ),

        new ShapeTemplate(new int[]{1,6,12}, new int[][]{
            new int[]{1282, 0, 0}
        }, new int[]{2}),

        new ShapeTemplate(new int[]{0,7,13}, new int[][]{
            new int[]{1284, 0, 0}
        }, new int[]{2}),

        new ShapeTemplate(new int[]{0,1,12}, new int[][]{
            new int[]{513, 1282, 0}
        }, new int[]{3}),

        new ShapeTemplate(new int[]{0,1,13}, new int[][]{
            new int[]{1284, 1025, 0}
        }, new int[]{3}),

        new ShapeTemplate(new int[]{0,6,18}, new int[][]{
            new int[]{ 0, 0, 1283 },
            new int[]{ 1281, 257, 0 }
        }, new int[]{2, 3}),

        new ShapeTemplate(new int[]{0,7,2}, new int[][]{
            new int[]{ 0, 1283, 0},
        }, new int[]{2}),


    };

    /// <summary>
    /// A shape pattern, with its cells normalised to the top-left corner of its bounding box. For
    /// each pattern, inPath and outPath give the expected entry and exit direction of every cell.
    /// </summary>
    public class ShapeTemplate {
        //will be rotated
        public int[] indexRepresentTheShape;
        public int[][] inPath, outPath;
        //will be rotated according to indexRepresentTheShape
        public int width, height;

        /// <summary>
        /// For each pattern, how many path steps CreateArrowArray takes when it builds the arrow.
        /// </summary>
        public readonly int[] pathLength;

        //this numbers represent the index mapping of that 6x5 grid
        public ShapeTemplate(int[] shape, int[][] path, int[] pathLength = null) {		//up = 1, right = 2, down = 3, left == 4
            inPath = ArrayLib.Copy(path);
            outPath = ArrayLib.Copy(path);
            this.pathLength = pathLength;
            for (int i = 0; i < path.Length; i++) {
                for (int j = 0; j < path[i].Length; j++) {
                    int c = path[i][j];
                    // For example, 1282 gives entry 2 and exit 5, 513 gives entry 1 and exit 2,
                    // and 257 gives entry and exit 1.
                    inPath[i][j] = c & 127;
                    outPath[i][j] = (c & (~127)) >> 8;
                }
            }
            Init(shape);
        }

        //this numbers represent the index mapping of that 6x5 grid
        public ShapeTemplate(int[] shape, int[][] inPath, int[][] outPath, int[] pathLength) {
            this.inPath = inPath;
            this.outPath = outPath;
            this.pathLength = pathLength;

            Init(shape);
        }

        /// <summary>
        /// Works out the bounding box of the cells, then shifts them in place so the box starts at
        /// index 0. The caller's array is changed and kept.
        /// </summary>
        void Init(int[] shape) {
            //create width, height
            int maxWidth = 0, maxHeight = 0;
            int minWidth = 10000, minHeight = 10000;
            for (int i = 0; i < shape.Length; i++) {
                int x = shape[i] % 6;
                int y = shape[i] / 6;
                if (x > maxWidth)
                    maxWidth = x;
                if (x < minWidth)
                    minWidth = x;
                if (y > maxHeight)
                    maxHeight = y;
                if (y < minHeight)
                    minHeight = y;
            }

            for (int i = 0; i < shape.Length; i++) {
                // For example, {1,6,12} has smallest column 0 and smallest row 0, so it stays
                // unchanged, with width 2 and height 3.
                shape[i] = shape[i] - minWidth - (minHeight * 6);
            }

            indexRepresentTheShape = shape;
            width = maxWidth - minWidth + 1;
            height = maxHeight - minHeight + 1;
        }

        /// <summary>
        /// Makes the three rotated copies. The cells are rotated by GridRotationCal, and every
        /// direction from 1 to 4 is moved on one step per quarter turn. The pattern count and path
        /// lengths are shared with this template.
        /// </summary>
        public ShapeTemplate[] GetRotatedShapes() {
            ShapeTemplate[] rotatedShape = new ShapeTemplate[3];
            int[] rotatedShapeIndex;
            for (int i = 0; i < 3; i++) {
                rotatedShapeIndex = GridRotationCal.lastInstance.Rotate(indexRepresentTheShape, i + 1);
                int[][] illSolvedIn = ArrayLib.Copy(inPath);
                int[][] illSolvedOut = ArrayLib.Copy(outPath);
                for (int j = 0; j < inPath.Length; j++) {
                    for (int k = 0; k < inPath[j].Length; k++) {
                        // 0 and 5 are left alone. Other directions wrap from 4 back to 1: for
                        // example, 3 turned twice gives 5 % 4 = 1, and 4 turned three times gives
                        // 7 % 4 = 3.
                        if (illSolvedIn[j][k] != 0 && illSolvedIn[j][k] != 5) {
                            illSolvedIn[j][k] += i + 1;
                            if (illSolvedIn[j][k] > 4)
                                illSolvedIn[j][k] %= 4;
                        }
                        if (illSolvedOut[j][k] != 0 && illSolvedOut[j][k] != 5) {
                            illSolvedOut[j][k] += i + 1;
                            if (illSolvedOut[j][k] > 4)
                                illSolvedOut[j][k] %= 4;
                        }
                    }
                }
                rotatedShape[i] = new ShapeTemplate(rotatedShapeIndex, illSolvedIn, illSolvedOut, pathLength);
            }

            return rotatedShape;
        }

    }

    /// <summary>
    /// One placement of a template on the board, with absolute cell indices. Merging and extension
    /// can grow its cells and path beyond the template.
    /// </summary>
    public class ShapeInstance {
        public int[] indexRepresentTheShape;
        public int[][] inPath, outPath;

        /// <summary>
        /// The index of the template pattern that FilterAvailableShapeByPath matched.
        /// </summary>
        public int matchedPath;

        /// <summary>
        /// The path cell where this shape's arrow path begins; CreateHintArrow sorts shapes by its
        /// position in the path.
        /// </summary>
        public int pathInPoint;

        ShapeTemplate shape;

        /// <summary>
        /// The cached arrow path. Once it is set, CreateArrowArray returns it unchanged.
        /// </summary>
        public int[] selfPath;
        public bool createdArrowArray;

        /// <summary>
        /// The direction arrays are the template's own, not copies.
        /// </summary>
        public ShapeInstance(ShapeTemplate shape, int startIndex) {
            this.shape = shape;
            indexRepresentTheShape = new int[shape.indexRepresentTheShape.Length];
            for (int i = 0; i < indexRepresentTheShape.Length; i++) {
                indexRepresentTheShape[i] = shape.indexRepresentTheShape[i] + startIndex;
            }
            this.inPath = shape.inPath;
            this.outPath = shape.outPath;
        }

        /// <summary>
        /// Adds the other shape's cells that are not already present. When the two arrow paths
        /// differ in length, the extra part is appended if the other shape's entry point comes
        /// later in the path, in which case its entry point is taken too; otherwise the extra part
        /// is put in front.
        /// </summary>
        public void MergeShapeWithIncompleteMatch(ShapeInstance addThisShape, int[] path) {
            int[] newIndex = addThisShape.indexRepresentTheShape;

            for (int i = 0; i < newIndex.Length; i++) {
                for (int j = 0; j < indexRepresentTheShape.Length; j++) {
                    if (newIndex[i] == indexRepresentTheShape[j])
                        goto boom;
                }
                indexRepresentTheShape = ArrayLib.Add(indexRepresentTheShape, newIndex[i]);
            boom:;
            }
            // Paths of equal length are left as they are, even if they hold different cells.
            if (addThisShape.selfPath.Length != selfPath.Length) {
                int[] extendPath = ArrayLib.Minus(addThisShape.selfPath, selfPath);
                if (System.Array.IndexOf(path, addThisShape.pathInPoint) > System.Array.IndexOf(path, pathInPoint)) {
                    selfPath = ArrayLib.Merge(selfPath, extendPath);
                    pathInPoint = addThisShape.pathInPoint;
                } else {
                    selfPath = ArrayLib.Merge(extendPath, selfPath);
                }
            }
        }

        /// <summary>
        /// Grows a shape that lies in one row or one column. Each scan adds one new same-element
        /// cell from that line when its moved-back position is adjacent to the shape's moved-back
        /// cells and its directions fit, then starts over. It stops when a full scan adds nothing,
        /// and selfPath must already be set.
        /// </summary>
        public void ExtendFlashForSingleLine(int[][] pathDirMap) {
            int[] inPath = pathDirMap[0];
            int[] outPath = pathDirMap[1];
        forNewSelfPath:
            int[] newSelfPath = new int[indexRepresentTheShape.Length];
            for (int i = 0; i < newSelfPath.Length; i++) {
                // Each cell is moved one step back against its entry direction: 4 gives +1, 2
                // gives -1, 3 gives +6 and 1 gives -6. Cells with no entry direction stay put.
                switch (inPath[indexRepresentTheShape[i]]) {
                    case 4:
                        newSelfPath[i] = indexRepresentTheShape[i] + 1;
                        break;
                    case 2:
                        newSelfPath[i] = indexRepresentTheShape[i] - 1;
                        break;
                    case 3:
                        newSelfPath[i] = indexRepresentTheShape[i] + 6;
                        break;
                    case 1:
                        newSelfPath[i] = indexRepresentTheShape[i] - 6;
                        break;
                    default:
                        newSelfPath[i] = indexRepresentTheShape[i];
                        break;
                }
            }

            // These flags decide whether the horizontal or the vertical scan below runs.
            bool inOneRow = true, inOneColumn = true;
            for (int i = 1; i < newSelfPath.Length; i++) {
                if (newSelfPath[i] / 6 != newSelfPath[i - 1] / 6) {
                    inOneRow = false;
                    break;
                }
            }
            for (int i = 1; i < newSelfPath.Length; i++) {
                if (newSelfPath[i] % 6 != newSelfPath[i - 1] % 6) {
                    inOneColumn = false;
                    break;
                }
            }
            // A one-cell shape counts as a row, since inOneRow is tested before inOneColumn.
            if (inOneRow) {//horizontal
                int line = newSelfPath[0] / 6;
                for (int i = 0; i < 6; i++) {
                    int ind = (line * 6 + i);
                    // Only cells that were not entered, or were entered horizontally, can join a
                    // row. comparisonIndex moves such a cell back the same way the shape's cells
                    // were moved.
                    if (inPath[ind] == 0 || inPath[ind] == 4 || inPath[ind] == 2) {
                        if (Puzzle.instance.puzzleGems[ind].element == GetElement()) {
                            for (int j = 0; j < newSelfPath.Length; j++) {
                                int comparisonIndex = ind;
                                if (inPath[ind] == 4)
                                    comparisonIndex++;
                                else if (inPath[ind] == 2)
                                    comparisonIndex--;
                                // The candidate must touch some moved-back shape cell, must not
                                // already be in the shape, and must either have no entry direction
                                // or have directions that meet that neighbour's.
                                if (Puzzle._IsNextTo(comparisonIndex, newSelfPath[j]) &&
                                    System.Array.IndexOf(indexRepresentTheShape, ind) == -1 &&
                                    (inPath[ind] == 0 ||
                                    inPath[ind] == outPath[newSelfPath[j]] ||
                                    outPath[ind] == inPath[newSelfPath[j]])) {
                                    indexRepresentTheShape = ArrayLib.Add(indexRepresentTheShape, ind);
                                    // The arrow path is extended only when the new cell is entered
                                    // in the direction the current entry point leaves and sits
                                    // next to it. The new cell then becomes the entry point.
                                    if (inPath[ind] == outPath[pathInPoint] && Puzzle._IsNextTo(comparisonIndex, pathInPoint)) {
                                        selfPath = ArrayLib.Add(selfPath, ind);
                                        pathInPoint = ind;
                                    }
                                    // Restarting recomputes the moved-back cells with the new
                                    // member. Each restart adds a cell not yet in the shape, so
                                    // the loop ends.
                                    goto forNewSelfPath;
                                }
                            }
                        }
                    }
                }
            } else if (inOneColumn) {//v
                // Mirrors the row case, using cells entered vertically with 1 as -6 and 3 as +6.
                int line = newSelfPath[0] % 6;
                for (int i = 0; i < Puzzle.vertLineCount; i++) {
                    int ind = (i * 6 + line);
                    if (inPath[ind] == 0 || inPath[ind] == 1 || inPath[ind] == 3) {
                        if (Puzzle.instance.puzzleGems[ind].element == GetElement()) {
                            for (int j = 0; j < newSelfPath.Length; j++) {
                                int comparisonIndex = ind;
                                if (inPath[ind] == 1)
                                    comparisonIndex -= 6;
                                else if (inPath[ind] == 3)
                                    comparisonIndex += 6;
                                if (Puzzle._IsNextTo(comparisonIndex, newSelfPath[j]) &&
                                    System.Array.IndexOf(indexRepresentTheShape, ind) == -1 &&
                                    (inPath[ind] == 0 ||
                                    inPath[ind] == outPath[newSelfPath[j]] ||
                                    outPath[ind] == inPath[newSelfPath[j]])) {
                                    indexRepresentTheShape = ArrayLib.Add(indexRepresentTheShape, ind);
                                    if (inPath[ind] == outPath[pathInPoint] && Puzzle._IsNextTo(comparisonIndex, pathInPoint)) {
                                        selfPath = ArrayLib.Add(selfPath, ind);
                                        pathInPoint = ind;
                                    }
                                    goto forNewSelfPath;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the path cells the hint arrow follows, and computes and caches them on first
        /// use. The corner is the first cell whose matched exit pattern is 5, or cell 0 when there
        /// is none.
        /// </summary>
        public int[] CreateArrowArray(int[] path) {
            createdArrowArray = true;
            if (selfPath != null) {
                return selfPath;
            }
            int cornerTile = 0;
            for (int i = 0; i < outPath[matchedPath].Length; i++) {
                if (outPath[matchedPath][i] == 5) {
                    cornerTile = i;
                    break;
                }
            }

            //if pathLength isn't null, return pathLength path
            if (shape.pathLength != null) {
                // The corner cell must be in the path, at least pathLength − 1 steps from its
                // start. For pathLength 3 with the corner at step 7, the result is path[5],
                // path[6], path[7], and pathInPoint is path[7].
                int stTile = System.Array.IndexOf(path, indexRepresentTheShape[cornerTile]);
                int[] tpath = new int[shape.pathLength[matchedPath]];
                for (int i = tpath.Length - 1, j = 0; i >= 0; i--, j++) {
                    tpath[i] = path[stTile - j];
                }
                pathInPoint = path[stTile];
                selfPath = tpath;
                return tpath;
            }

            // Without path lengths, the arrow is the path step before the farthest shape cell that
            // borders the corner and leaves in the corner's entry direction, followed by the
            // collected cells in reverse order, ending at the corner.
            int[] tLine = new int[outPath[matchedPath].Length];
            int count = 1;
            tLine[0] = cornerTile;
            for (int i = 0; i < indexRepresentTheShape.Length; i++) {
                if (Puzzle._IsNextTo(indexRepresentTheShape[i], indexRepresentTheShape[cornerTile]) && ((outPath[matchedPath][i] == inPath[matchedPath][cornerTile]))) {
                    tLine[count++] = i;
                }
            }
            // If that cell is not found after step 0, the arrow starts from path[0].
            int pathArrayEnumerateEndInd = 0;
            for (int i = 1; i < path.Length; i++) {
                if (path[i] == indexRepresentTheShape[tLine[count - 1]]) {
                    pathArrayEnumerateEndInd = i - 1;
                    break;
                }
            }
            int[] finalLine = new int[count + 1];
            finalLine[0] = pathInPoint = path[pathArrayEnumerateEndInd];
            for (int i = 1; i < finalLine.Length; i++) {
                finalLine[i] = indexRepresentTheShape[tLine[--count]];
            }
            selfPath = finalLine;
            return finalLine;
        }

        /// <summary>
        /// A shape's element is that of its first cell; Check guarantees that all of a template's
        /// original cells share it.
        /// </summary>
        public int GetElement() {
            return Puzzle.instance.puzzleGems[indexRepresentTheShape[0]].element;
        }
    }
    #endregion

    /// <summary>
    /// Rotates a set of cell indices within the six-column grid by 90, 180 and 270 degrees.
    /// </summary>
    public class RotateHandler {
        public RotateHandler() { }
        /// <summary>
        /// Rotates the square index grid three times, one quarter turn after another. For each
        /// rotation it maps every partial index to the original wholeArray value at the slot that
        /// index now occupies, giving three rows of length partialArrayToBeRotate.Length.
        /// </summary>
        public static int[][] Rotate(int[] wholeArray, int[] partialArrayToBeRotate, int gridWidth) {
            int[] cloned = (int[])wholeArray.Clone();
            int[][] output = null;
            ArrayLib.Init(ref output, 3, partialArrayToBeRotate.Length);
            for (int i = 0; i < 3; i++) {
                cloned = Rotate90(cloned, gridWidth);
                int index = 0;
                for (int j = 0; j < partialArrayToBeRotate.Length; j++) {
                    for (int k = 0; k < cloned.Length; k++) {
                        if (partialArrayToBeRotate[j] == cloned[k]) {
                            output[i][index++] = wholeArray[k];
                            goto foundTheCurrent;
                        }
                    }
                foundTheCurrent:;
                }
            }
            return output;
        }
        /// <summary>
        /// Builds the square grid of board indices that encloses the cells, then rotates within it.
        /// For {0,1,12}, the box is 2 wide and 3 high, so the square has size 3 and wholeArray is
        /// {0,1,2,6,7,8,12,13,14}.
        /// </summary>
        public static int[][] Rotate(int[] partialArrayToBeRotate) {
            int maxWidth = 0, maxHeight = 0;
            int minWidth = 10000, minHeight = 10000;
            for (int i = 0; i < partialArrayToBeRotate.Length; i++) {
                int x = partialArrayToBeRotate[i] % 6;
                int y = partialArrayToBeRotate[i] / 6;
                if (x > maxWidth)
                    maxWidth = x;
                if (x < minWidth)
                    minWidth = x;
                if (y > maxHeight)
                    maxHeight = y;
                if (y < minHeight)
                    minHeight = y;
            }
            int width = maxWidth - minWidth + 1;
            int height = maxHeight - minHeight + 1;

            int size = Mathf.Max(width, height);
            int[] wholeArray = new int[size * size];
            for (int i = 0; i < wholeArray.Length; i++)
                wholeArray[i] = (minHeight + i / size) * 6 + minWidth + i % size;
            return Rotate(wholeArray, partialArrayToBeRotate, Mathf.Max(width, height));
        }

        /// <summary>
        /// Transposing and then reversing each row turns a square clockwise, with rows read
        /// top-down. For example, {a,b,c,d} becomes {a,c,b,d} and then {c,a,d,b}.
        /// </summary>
        private static int[] Rotate90(int[] arrayToBeRotate, int arrayWidth) {
            //when rotated 90 degree, new index = (position of the last row) + (pos of this element in transposed array)
            int[] transposed = Transpose(arrayToBeRotate, arrayWidth);
            int[] output = new int[transposed.Length];
            for (int i = 0; i < arrayWidth; i++) {
                for (int j = 0; j < arrayWidth; j++) {
                    //elementYPosInNewArray * arrayWidth (the position of the last element in new array) + elementPosInOldArray;
                    output[i + j * arrayWidth] = transposed[arrayWidth - i - 1 + j * arrayWidth];
                }
            }
            return output;
        }
        /// <summary>
        /// Element (row i, column j) of the output is element (row j, column i) of the input; the
        /// array must be a square of arrayWidth × arrayWidth.
        /// </summary>
        private static int[] Transpose(int[] arrayToBeTranspose, int arrayWidth) {
            int[] output = new int[arrayWidth * arrayWidth];
            int index = 0;
            for (int i = 0; i < arrayWidth; i++) {
                for (int j = 0; j < arrayWidth; j++) {
                    output[index++] = arrayToBeTranspose[i + j * arrayWidth];
                }
            }
            return output;
        }
    }
    #endregion
}
