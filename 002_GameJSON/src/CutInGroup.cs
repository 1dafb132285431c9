/*
 * Builds one animated strip of a multi-monster cut-in and slides its monster image into place.
 * Init lays out a horizontal strip and Init2 a vertical one. Each loads the prefabs, gives the
 * monster a copied material with its texture, places two angled borders with matching lines under
 * MixMonstersAnimation.instance, adds a background, and parks the monster under a dummy transform
 * pushed off screen. DelayToStart must come after one of them. It subscribes slide handlers and a
 * centering timer to UpdateControl.myEvent; these share the targetPos, speed and time fields each
 * frame until CloseCutIn removes the slide handlers and deactivates the strip.
 */
using UnityEngine;

public class CutInGroup : MonoBehaviour
{
    GameObject boarder;
    GameObject cutIn_Monster_H;
    GameObject cutIn_Monster_V;

    public Transform dummyMonster_T;
    public Transform Monster_T;
    public Renderer Monster_R;
    public Transform upLight_T;
    public Transform downLight_T;

    Transform leftRightBoarder_T;
    Renderer leftRightBoarder_R;

    Vector3 targetPos;
    bool isLeft;
    float time;
    float speed;
    /// <summary>
    /// Position of this strip in the sequence; it decides left or right, the start delay and the
    /// centering timer.
    /// </summary>
    float _index;

    public void Init(int mondterId, int groupID, float angleUp, float angleDown, float index)
    {
        boarder = Resources.Load("CutIn/CutInBoarder") as GameObject;
        cutIn_Monster_H = Resources.Load("CutInMonster_H") as GameObject;
        cutIn_Monster_V = Resources.Load("CutInMonster_V") as GameObject;

        _index = index;

        speed = 1;

        float temp;
        // Even indices are left strips and odd ones right: index 0 gives isLeft true and x 0.6,
        // and index 1 gives false and x -0.6.
        if (index % 2 != 0)
        {
            isLeft = false;
            temp = -0.6f;
        }
        else
        {
            isLeft = true;
            temp = 0.6f;
        }
        // Only the last strip, where index + 1 equals monsterCount, sits slightly high at y 0.05.
        // With three monsters, index 2 gets 0.05 and indices 0 and 1 get -0.05.
        targetPos = new Vector3(temp, index + 1 == MixMonstersAnimation.instance.monsterCount ? 0.05f : -0.05f, 0);

        Monster_T = GameObject.Instantiate(cutIn_Monster_H).transform;
        Monster_R = Monster_T.GetComponent<Renderer>();
        // The material is copied so the texture assigned next changes only this renderer.
        Monster_R.material = new Material(Monster_R.material);
        Texture2D texture = ResourcesManager.CutInTextureLoader.Load(mondterId, true);
        Monster_R.material.mainTexture = texture;
        // Height keeps the texture's aspect ratio against a fixed width of 30/6.5, about 4.62. A
        // texture 512 wide and 256 high gives 0.5 × 4.62, about 2.31, which is used as the y
        // scale.
        float width = 30f / 6.5f;
        float height = (float)texture.height / texture.width * width;
        Monster_T.localScale = new Vector3(1, height, 1);
        Monster_T.parent = transform;
        Monster_T.localPosition = targetPos;

        // The border is spawned far off at (100,100,100), then reparented and given a local
        // rotation and position, so only those local values matter.
        Transform boarderObj = GameObject.Instantiate(boarder, new Vector3(100, 100, 100), Quaternion.identity).transform;
        boarderObj.parent = transform;
        boarderObj.transform.localEulerAngles = new Vector3(0, 0, angleUp);
        boarderObj.transform.localPosition = new Vector3(0, GUILibObject.height / 10, 0.4f);
        // Each border gets a line at the animation root's x, the border's world y and 11 units
        // lower on z, rotated by the border's local angles. The line is parented to the animation
        // root rather than to this strip.
        GameObject line = GameObject.Instantiate(MixMonstersAnimation.instance.line_GO, new Vector3(MixMonstersAnimation.instance.transform.position.x, boarderObj.position.y, MixMonstersAnimation.instance.transform.position.z - 11), Quaternion.Euler(boarderObj.transform.localEulerAngles));
        line.transform.parent = MixMonstersAnimation.instance.transform;
        line.GetComponent<Renderer>().material = MixMonstersAnimation.instance.line_Mat;
        
        Transform boarderObj2 = GameObject.Instantiate(boarder, new Vector3(100, 100, 100), Quaternion.identity).transform;
        boarderObj2.parent = transform;
        boarderObj2.transform.localEulerAngles = new Vector3(0, 0, angleDown);
        boarderObj2.transform.localPosition = new Vector3(0, -GUILibObject.height / 10, 0.4f);
        line = GameObject.Instantiate(MixMonstersAnimation.instance.line_GO, new Vector3(MixMonstersAnimation.instance.transform.position.x, boarderObj2.position.y, MixMonstersAnimation.instance.transform.position.z - 11), Quaternion.Euler(boarderObj2.transform.localEulerAngles));
        line.transform.parent = MixMonstersAnimation.instance.transform;
        line.GetComponent<Renderer>().material = MixMonstersAnimation.instance.line_Mat;

        GameObject bg = GameObject.Instantiate(MixMonstersAnimation.instance.background_GO, transform.position, Quaternion.identity);
        bg.GetComponent<Renderer>().material = MixMonstersAnimation.instance.bg_Mat;
        bg.transform.parent = transform;
        // The background sits at local z 0.05, between the monster at 0 and the borders at 0.4.
        bg.transform.localPosition = new Vector3(0, 0, 0.05f);

        // The monster is nested in a new dummy transform at its own world position, so the slide
        // handlers move the dummy while Translate drifts the monster inside it independently.
        dummyMonster_T = new GameObject().transform;
        dummyMonster_T.position = Monster_T.position;
        Monster_T.parent = dummyMonster_T;
        dummyMonster_T.parent = transform;
        // Left strips start the dummy one screen width plus one to the right, with the monster a
        // tenth of a width further; the slide then pulls the dummy back toward targetPos.x. Right
        // strips mirror this to the left.
        if (isLeft)
        {
            dummyMonster_T.position += new Vector3(GUILibObject.width + 1, 0, 0);
            Monster_T.position += new Vector3(GUILibObject.width * 0.1f, 0, 0);
        }
        else
        {
            dummyMonster_T.position -= new Vector3(GUILibObject.width + 1, 0, 0);
            Monster_T.position -= new Vector3(GUILibObject.width * 0.1f, 0, 0);
        }

        // Only the strip's own x is reset to zero; the y and z it already had are kept.
        transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
    }

    public void Init2(int mondterId, int groupID, float angleUp, float angleDown, float index)
    {
        boarder = Resources.Load("CutIn/CutInBoarder") as GameObject;
        cutIn_Monster_H = Resources.Load("CutInMonster_H") as GameObject;
        cutIn_Monster_V = Resources.Load("CutInMonster_V") as GameObject;

        _index = index;

        speed = 1;

        float temp;
        if (index % 2 != 0)
        {
            isLeft = false;
            temp = 1f;
        }
        else
        {
            isLeft = true;
            temp = -1f;
        }
        // Vertical strips get x -1 for left and 1 for right, but the vertical slide handlers read
        // only targetPos.y, which stays 0 until UpdateToCenter2 moves it.
        targetPos = new Vector3(temp, 0, 0);

        Monster_T = GameObject.Instantiate(cutIn_Monster_V).transform;
        Monster_R = Monster_T.GetComponent<Renderer>();
        Monster_R.material = new Material(Monster_R.material);
        Monster_R.material.mainTexture =  ResourcesManager.CutInTextureLoader.Load(mondterId, false);
        Monster_T.parent = transform;
        Monster_T.localPosition = Vector3.zero;

        Transform boarderObj = GameObject.Instantiate(boarder, new Vector3(100, 100, 100), Quaternion.identity).transform;
        boarderObj.parent = transform;
        boarderObj.transform.localEulerAngles = new Vector3(0, 0, angleUp);
        // The borders sit at local x -1 and 1 on either side of the image. Their lines go at the
        // border's world x and a fixed y of -3, stretched to 6.1 by 0.75.
        boarderObj.transform.localPosition = new Vector3(-1, 0, 0.4f);
        GameObject line = GameObject.Instantiate(MixMonstersAnimation.instance.line_GO, new Vector3(boarderObj.position.x, -3, MixMonstersAnimation.instance.transform.position.z - 11), Quaternion.Euler(boarderObj.transform.localEulerAngles));
        line.transform.parent = MixMonstersAnimation.instance.transform;
        line.transform.localScale = new Vector3(6.1f, 0.75f, 1);
        line.GetComponent<Renderer>().material = MixMonstersAnimation.instance.line_Mat;

        Transform boarderObj2 = GameObject.Instantiate(boarder, new Vector3(100, 100, 100), Quaternion.identity).transform;
        boarderObj2.parent = transform;
        boarderObj2.transform.localEulerAngles = new Vector3(0, 0, angleDown);
        boarderObj2.transform.localPosition = new Vector3(1, 0, 0.4f);
        line = GameObject.Instantiate(MixMonstersAnimation.instance.line_GO, new Vector3(boarderObj2.position.x, -3, MixMonstersAnimation.instance.transform.position.z - 11), Quaternion.Euler(boarderObj2.transform.localEulerAngles));
        line.transform.parent = MixMonstersAnimation.instance.transform;
        line.transform.localScale = new Vector3(6.1f, 0.75f, 1);
        line.GetComponent<Renderer>().material = MixMonstersAnimation.instance.line_Mat;

        GameObject bg = GameObject.Instantiate(MixMonstersAnimation.instance.background_GO, transform.position, Quaternion.identity);
        bg.GetComponent<Renderer>().material = MixMonstersAnimation.instance.bg_Mat;
        bg.transform.parent = transform;
        bg.transform.localPosition = new Vector3(0, 0, 0.05f);
        bg.transform.localScale = new Vector3(5f, 6f, 0);

        dummyMonster_T = new GameObject().transform;
        dummyMonster_T.position = Monster_T.position;
        Monster_T.parent = dummyMonster_T;
        dummyMonster_T.parent = transform;
        // Left strips start one screen height above and slide down to y 0; right strips start one
        // height below and slide up.
        if (isLeft)
        {
            dummyMonster_T.position += new Vector3(0, GUILibObject.height, 0);
            Monster_T.position += new Vector3(0, 0.1f, 0);
        }
        else
        {
            dummyMonster_T.position -= new Vector3(0, GUILibObject.height, 0);
            Monster_T.position -= new Vector3(0, 0.1f, 0);
        }

        // A third border, rotated 90 degrees for left and -90 for right, is created hidden at the
        // centre until RenderLeftRightBoarder_T shows it. Only Init2 creates it.
        leftRightBoarder_T = GameObject.Instantiate(boarder, new Vector3(100, 100, 100), Quaternion.identity).transform;
        leftRightBoarder_R = leftRightBoarder_T.GetComponent<Renderer>();
        leftRightBoarder_T.parent = transform;
        if (isLeft)
        {
            leftRightBoarder_T.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else
        {
            leftRightBoarder_T.transform.localEulerAngles = new Vector3(0, 0, -90);
        }
        leftRightBoarder_R.enabled = false;
        leftRightBoarder_T.transform.localPosition = new Vector3(0, 0, 0.4f);
    }

    /// <summary>
    /// Centering timer for horizontal strips. DelayToStart first waits 0.1 × index seconds and this
    /// fires after 1 − 0.1 × index more, so the two waits add up to about 1 second for any index
    /// (index 3 waits 0.3, then 0.7). At index 10 or above the threshold is zero or less and it
    /// fires on the first frame. It moves targetPos once by half of width + 1, so the slide
    /// handler, which keeps running, carries the dummy onward.
    /// </summary>
    void UpdateToCenter()
    {
        time += Time.deltaTime;
        if (time > 1 - _index * 0.1f)
        {
            time = 0;
            if (isLeft)
            {
                targetPos -= new Vector3((GUILibObject.width + 1) / 2, 0, 0);
            }
            else
            {
                targetPos += new Vector3((GUILibObject.width + 1) / 2, 0, 0);
            }

            // With speed 1 the lerp factor 9 × deltaTime × speed is about 0.15 per frame at 60
            // fps; dividing by 1.4 drops it to about 0.107, so the second leg eases in more
            // slowly.
            speed /= 1.4f;

            UpdateControl.myEvent -= UpdateToCenter;
        }
    }

    /// <summary>
    /// Vertical counterpart on the same timer: a left strip's targetPos.y drops by half the screen
    /// height and a right strip's rises, so both continue past the centre.
    /// </summary>
    void UpdateToCenter2()
    {
        time += Time.deltaTime;
        if (time > 1 - _index * 0.1f)
        {
            time = 0;
            if (isLeft)
            {
                targetPos -= new Vector3(0, GUILibObject.height / 2, 0);
            }
            else
            {
                targetPos += new Vector3(0, GUILibObject.height / 2, 0);
            }

            speed /= 1.4f;

            UpdateControl.myEvent -= UpdateToCenter2;
        }
    }

    /// <summary>
    /// Waits 0.1 s, removes the four slide handlers and deactivates the strip; being an iterator,
    /// it has to be run with StartCoroutine.
    /// </summary>
    public System.Collections.IEnumerator CloseCutIn()
    {
        yield return new WaitForSeconds(0.1f);

        DestoryGameObject();
        gameObject.SetActive(false);
    }

    public System.Collections.IEnumerator DelayToStart()
    {
        // Starts are staggered by 0.1 s per index. More than two monsters selects the handlers
        // that slide along x toward targetPos.x; two or fewer selects the ones that slide along y.
        yield return new WaitForSeconds(0.1f * _index);

        if (MixMonstersAnimation.instance.monsterCount > 2)
        {
            if (isLeft)
            {
                UpdateControl.myEvent += UpdatetoLeft;
            }
            else
            {
                UpdateControl.myEvent += UpdatetoRight;
            }

            UpdateControl.myEvent += UpdateToCenter;
        }
        else
        {
            if (isLeft)
            {
                UpdateControl.myEvent += UpdatetoDown;
            }
            else
            {
                UpdateControl.myEvent += UpdatetoUp;
            }

            UpdateControl.myEvent += UpdateToCenter2;
        }
    }

    /// <summary>
    /// Eases the dummy's local y toward targetPos.y by 9 × deltaTime × speed each frame, an
    /// exponential approach that never quite lands. Meanwhile the monster creeps up 0.05 units per
    /// second in its own space.
    /// </summary>
    void UpdatetoUp()
    {
        dummyMonster_T.localPosition = Vector3.Lerp(dummyMonster_T.localPosition, new Vector3(dummyMonster_T.localPosition.x, targetPos.y, dummyMonster_T.localPosition.z), 9 * Time.deltaTime * speed);
        Monster_T.Translate(0, 0.05f * Time.deltaTime, 0);
    }

    void UpdatetoDown()
    {
        dummyMonster_T.localPosition = Vector3.Lerp(dummyMonster_T.localPosition, new Vector3(dummyMonster_T.localPosition.x, targetPos.y, dummyMonster_T.localPosition.z), 9 * Time.deltaTime * speed);
        Monster_T.Translate(0, -0.05f * Time.deltaTime, 0);
    }

    /// <summary>
    /// Horizontal version: eases only local x toward targetPos.x while the monster creeps left 0.05
    /// units per second.
    /// </summary>
    void UpdatetoLeft()
    {
        dummyMonster_T.localPosition = Vector3.Lerp(dummyMonster_T.localPosition, new Vector3(targetPos.x, dummyMonster_T.localPosition.y, dummyMonster_T.localPosition.z), 9 * Time.deltaTime * speed);
        Monster_T.Translate(-0.05f * Time.deltaTime, 0, 0);
    }

    void UpdatetoRight()
    {
        dummyMonster_T.localPosition = Vector3.Lerp(dummyMonster_T.localPosition, new Vector3(targetPos.x, dummyMonster_T.localPosition.y, dummyMonster_T.localPosition.z), 9 * Time.deltaTime * speed);
        Monster_T.Translate(0.05f * Time.deltaTime, 0, 0);
    }

    /// <summary>
    /// The null check covers strips set up by Init, which never creates this border.
    /// </summary>
    public void RenderLeftRightBoarder_T()
    {
        if (leftRightBoarder_T != null)
        {
            leftRightBoarder_R.enabled = true;
        }
    }

    void DestoryGameObject()
    {
        // Removing a handler that was never added does nothing, so all four are removed whichever
        // pair DelayToStart added.
        UpdateControl.myEvent -= UpdatetoUp;
        UpdateControl.myEvent -= UpdatetoDown;
        UpdateControl.myEvent -= UpdatetoLeft;
        UpdateControl.myEvent -= UpdatetoRight;
    }
}
