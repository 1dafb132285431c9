/*
 * Data holder for one emoji bubble over a monster, filled and driven entirely by EmojiController.
 */
using UnityEngine;

public class EmojiIcon : MonoBehaviour {

    public tk2dSprite sprite;
    public GameObject container_GO;
    public GameObject textureContainer_GO;
    public Emoji emoji;

    public GameObject emojiMask;

    public bool isCombinedMonster;
    public PlayerMonsterInstance playerMonster;
    public Material playerMonsterMaterial;

    void Start() {

    }

    void Update() {
    
    }
}
