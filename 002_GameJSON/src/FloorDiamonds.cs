/*
 * A prefab of diamond sprites shows a floor's condition results. Setup hides every diamond. For a
 * cleared floor that has an entry in the user's conditionFloorStatus, it then sets each diamond
 * from its condition value. Through the alternating-colour interface, one colour is applied to all
 * diamonds and read back from the first. The sprite swap animation restarts only for a cleared
 * floor that has condition data.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FloorDiamonds : MonoBehaviour, PresetAnimation.ICanAlternatingColor {

    public tk2dSprite[] diamonds;
    bool _isFloorCleared;
    bool _hasFloorStar;

    public static FloorDiamonds Create() {

        return ResourcesManager.PrefabLoader.Load<FloorDiamonds>(ResourcesManager.PrefabLoader.ID.FloorDiamonds_Prefab);
    }

    /// <summary>
    /// The reset loop runs before the early return, so an uncleared floor shows no diamonds.
    /// </summary>
    public void Setup(Floor floor) {
        for (int i = 0; i < diamonds.Length; i++)
        {
            diamonds[i].GetComponent<Renderer>().enabled = false;
            diamonds[i].SetSprite("diamond_off");
        }

        _isFloorCleared = floor.isCleared;

        if (floor.isCleared == false)
            return;

       
        
        if (Game.runtimeData.user.conditionFloorStatus.ContainsKey(floor.floorId)) {

            User.ConditionFloorDetail d = Game.runtimeData.user.conditionFloorStatus[floor.floorId];
            _hasFloorStar = true;
            // Entry i of conditionList drives diamonds[i]: 1 shows a lit diamond, 0 shows an unlit
            // one and -1 hides it. Any other value keeps the reset state, which is hidden and
            // unlit.
            for (int i = 0; i < d.conditionList.Count; i++) {
                int gotStar = d.conditionList[i];

                if (gotStar == 1) {
                    diamonds[i].SetSprite("diamond");
                    diamonds[i].GetComponent<Renderer>().enabled = true;
                }

                else if(gotStar == 0)
                {
                    diamonds[i].SetSprite("diamond_off");
                    diamonds[i].GetComponent<Renderer>().enabled = true;
                }

                else if (gotStar == -1)
                {
                    diamonds[i].SetSprite("diamond_off");
                    diamonds[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }


    public void SwapSpriteAnimation(tk2dSprite[] state1Sprites, tk2dSprite[] state2Sprites) {

        // The swap is stopped before the check, so a running swap ends even when it is not
        // restarted.
        PresetAnimation.MultiSpriteSwaps.Stop(state1Sprites, state2Sprites);

        if (!_isFloorCleared || !_hasFloorStar)
            return;

        PresetAnimation.MultiSpriteSwaps.Start(state1Sprites, state2Sprites);
    }

    public void SetPosition(Vector3 worldPos) {
        gameObject.transform.position = worldPos;
    }

    public Color GetCurrentColor()
    {
        // The first diamond stands for all, since ColorChange gives every diamond the same colour.
        return diamonds[0].color;
    }

    public void ColorChange(Color nextColor)
    {
        if (diamonds != null)
            foreach (var d in diamonds)
                d.color = nextColor;
    }
}
