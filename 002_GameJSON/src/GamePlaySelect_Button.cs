/*
 * Turns a puzzle-piece transform into a selectable option for a GamePlaySelect_UI panel. Init
 * attaches the glow as a hidden child, fetches or adds a GUI_Button and a BoxCollider, and
 * subscribes the four pointer handlers. The glow shows on press and hover and hides on release and
 * exit, and a release reports this button's index to the panel.
 */
using UnityEngine;

public class GamePlaySelect_Button : MonoBehaviour 
{
    public Transform puzzle_T;
    public Transform puzzleGlow_T;
    public Renderer puzzle_R;
    public BoxCollider puzzle_BC;
    public Renderer puzzleGlow_R;

    public GUI_Button button;

    public GamePlaySelect_UI gameplaySelectUI;

    int index;
    
    public void Init(GamePlaySelect_UI gameplaySelectUI, int index, Transform puzzle_T, Transform puzzleGlow_T = null)
    {
        this.gameplaySelectUI = gameplaySelectUI;
        this.index = index;

        this.puzzle_T = puzzle_T;
        this.puzzleGlow_T = puzzleGlow_T;
        // The glow is reparented to the piece at its origin so it moves with it.
        puzzleGlow_T.parent = puzzle_T;
        puzzleGlow_T.localPosition = Vector3.zero;
        puzzleGlow_T.gameObject.SetActive(false);

        puzzleGlow_R = puzzleGlow_T.GetComponent<Renderer>();
        puzzle_R = puzzle_T.GetComponent<Renderer>();
        button = puzzle_T.gameObject.GetComponent<GUI_Button>();
        puzzle_BC = puzzle_T.gameObject.GetComponent<BoxCollider>();

        if (button == null)
        {
            button = puzzle_T.gameObject.AddComponent<GUI_Button>();
        }

        if(puzzle_BC == null)
        {
            puzzle_BC = puzzle_T.gameObject.AddComponent<BoxCollider>();
        }

        // Handlers are added with +=, so calling Init again on the same piece subscribes them a
        // second time.
        button.buttonDownEvent += ButtonDown;
        button.buttonUpEvent += ButtonUp;
        button.buttonOverEvent += ButtonOver;
        button.buttonExitEvent += ButtonExit;

    }

    public void SetUp(bool canSelect, Material canSelectMat, Material canNotSelectMat)
    {
        // SetUp relies on Init having filled puzzle_R and puzzle_BC; unselectable pieces get both
        // the other material and a disabled collider.
        if (canSelect)
        {
            puzzle_R.material = canSelectMat;
            puzzle_BC.enabled = true;
        }
        else
        {
            puzzle_R.material = canNotSelectMat;
            puzzle_BC.enabled = false;
        }
    }

    public void HideButtonRenderer()
    {
        puzzle_R.enabled = false;
        puzzleGlow_R.enabled = false;
    }
    
    public void ButtonDown(Transform t)
    {
        puzzleGlow_T.gameObject.SetActive(true);
    }

    public void ButtonUp(Transform t, int i)
    {
        puzzleGlow_T.gameObject.SetActive(false);

        // The index is stored before ReturnValue, which closes the panel once the required picks
        // are in.
        gameplaySelectUI.SetValue(index);
        gameplaySelectUI.ReturnValue();
    }

    public void ButtonOver(Transform t)
    {
        puzzleGlow_T.gameObject.SetActive(true);
        DetectGUIButton.OverriveCcurrentDownGUIButton(button);
    }

    public void ButtonExit(Transform t)
    {
        puzzleGlow_T.gameObject.SetActive(false);
    }
}
