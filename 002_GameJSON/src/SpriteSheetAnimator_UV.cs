/*
 * Plays a sprite-sheet animation by rewriting the mesh's four UVs each frame so they point at one
 * cell of a colCount by rowCount atlas. Update advances time unless the animation is stopped,
 * hides the renderer while the start delay runs, and then picks the frame. At the end the object
 * is destroyed, wrapped around or deactivated, depending on destoryOnEnd and loop.
 */
using UnityEngine;

public class SpriteSheetAnimator_UV : iMonoBehaviour {
    /// <summary> Numbers of columns in the atlas</summary>
    public int colCount = 5;
    /// <summary> Numbers of rows in the atlas </summary>
    public int rowCount = 5;
    /// <summary> Total number of sprites in the atlas </summary>
    public int totalCells = 24;
    /// <summary> The frames animated per second </summary>
    public int fps = 12;

    public bool stopWhenStart;
    bool stopped;
    public bool destoryOnEnd = true;
    public int hold;
    public float delay;
    public bool loop;
    public bool debug;

    int colNumber;
    int rowNumber;
    Vector2 offset;
    float time;
    Vector2 textureScale;

    MeshFilter meshFilter;

    void Start() {
        // Start runs after Awake and turns hold from whole sheets into a cell count: hold 2 with
        // 24 cells gives 48.
        hold = totalCells * hold;
        if(stopWhenStart) {
            stopped = true;
        }
    }

    void Awake() {
        time = 0.001f;
        meshFilter = GetComponent<MeshFilter>();
        textureScale = renderer.material.GetTextureScale("_MainTex");
    }

    void Update() {
        if(!stopped) {
            time += Time.deltaTime;
        }

        // The cycle spans totalCells + hold, and the frame is set only while this index is greater
        // than delay.
        int index = (int) (time * (fps + delay)) % (totalCells + hold);

        if(index > delay) {
            renderer.enabled = true;
            renderer.material.SetTextureScale("_MainTex", textureScale);

            SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
        }

        if(delay > time) {
            renderer.enabled = false;

            Vector2 size = new Vector2(0, 0);
            renderer.material.SetTextureScale("_MainTex", size);
        }

        if(debug) {
            Debug.Log(time);
        }
    }

    /// <summary>Resume animating </summary>
    public void Activate() {
        if(stopped) {
            stopped = false;
            time = 0.001f;
        }
    }

    public void Reset() {
        time = 0;
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    /// <summary>Stop Animating and become invisible </summary>
    public void Deactivate() {
        stopped = true;
        time = 0;
        renderer.enabled = false;
    }

    /// <summary>
    /// Update the position of the sprite on the atlas
    /// </summary>
    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps) {
        // Calculate index
        int index = (int) (time * fps - delay * fps);

        if(debug) {
            Debug.Log(index);
        }

        if(destoryOnEnd) {
            if(index >= totalCells) {
                time = 0;
                // Destroy takes effect at the end of the frame, so the UV update below still runs.
                Destroy(gameObject);
            }
        }

        // loop
        if(loop) {
            index = index % totalCells;
        } else {
            if(index >= totalCells) {
                Deactivate();
                return;
            }
        }

        // size.y (1/colCount) steps across columns and size.x (1/rowCount) steps across rows. With
        // 5 columns, frame 6 is column 1, row 1.
        var size = new Vector2(1.0f / rowCount, 1.0f / colCount);
        var u = index % colCount;
        var v = index / colCount;
        Vector2[] uvs = new Vector2[4] {
            new Vector2((u) *size.y, 1.0f - (v) * size.x),
            new Vector2((u - 1) * size.y, 1.0f - (v) * size.x),
            new Vector2((u) * size.y, 1.0f - (v - 1) * size.x),
            new Vector2((u - 1) * size.y, 1.0f - (v - 1) * size.x)
        };
        meshFilter.mesh.uv = uvs;
    }
}
