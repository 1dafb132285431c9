/*
 * Builds a monster icon under a given parent by loading its prefab, shrinking it, nesting a card
 * icon inside, and storing that card sprite's renderer in icon_R for callers.
 */
using UnityEngine;
using ResourcesManager;

public class GameplayMonsterIcon : MonoBehaviour {
    public Renderer icon_R;
    public static GameplayMonsterIcon Create(Transform parentTransform, int monsterId) {
        // Wraps the id in a new Card so both overloads share one setup path.
        return GameplayMonsterIcon.Create(parentTransform, new Card(monsterId));
    }
    public static GameplayMonsterIcon Create(Transform parentTransform, Card card) {
        var monsterIcon = PrefabLoader.Load<GameplayMonsterIcon>(PrefabLoader.ID.GameplayMonsterIcon_Prefab);
        monsterIcon.transform.parent = parentTransform;
        monsterIcon.transform.localPosition = Vector3.zero;
        monsterIcon.transform.localScale = new Vector3(0.00625f, 0.00625f, 1);

        var cardIcon = CardIcon.Create(card, monsterIcon.transform);
        cardIcon.transform.localPosition = new Vector3(-50f, 50f, 0);
        cardIcon.transform.localScale = new Vector3(1, 1, 1);

        // icon_R is assigned only here, once the card icon exists.
        monsterIcon.icon_R = cardIcon.tk2dIcon_Sprite.GetComponent<Renderer>();

        return monsterIcon;
    }
}
