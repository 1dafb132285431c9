/*
 * A grid cell that shows one Emoji. Init binds the data, sets the sprite and runs the emoji's init
 * callback; Show and Hide toggle the collider and the container.
 */
using UnityEngine;

public class EmojiButton : GridOption {

    public tk2dSprite sprite;
    public GameObject container_GO;

    public Emoji emoji;

    /// <summary>
    /// A null data argument keeps the emoji that was bound before, and still runs its callback.
    /// </summary>
    public override void Init(object data) {
        this.data = data;
        if(data != null) {
            emoji = (Emoji)data;
            sprite.SetSprite(emoji.spriteName);
        }
        if(emoji.initAction != null)
            emoji.initAction(emoji, this);
    }

    public override void Setup() {
        
    }

    public override void Show() {
        this.collider.enabled = true;
        this.enable = true;
        container_GO.SetActive(true);
    }

    public override void Hide() {
        this.collider.enabled = false;
        container_GO.SetActive(false);
    }
}
