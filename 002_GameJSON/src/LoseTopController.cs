/*
 * Picks the image on the game-over banner at start. gameoverTexture is the default; in a guild war
 * or single-player PVE restore it is replaced by a loaded time-over texture when the timed floor
 * has run out and the death was recorded as a time-over.
 */
using UnityEngine;

public class LoseTopController : MonoBehaviour 
{
	public Texture2D gameoverTexture;
	Texture2D timeoverTexture;

	void Start()
	{
		gameObject.GetComponent<MeshRenderer>().material.mainTexture = gameoverTexture;
		if(RestoreGameplay.guildWarState != RestoreGameplay.GuildWarState.NONE || RestoreGameplay.singlePlayerPVEState != RestoreGameplay.SinglePlayerPVEState.NONE)
		{
			if (FloorAttribute_TimedFloor.instance.timeLeft <= 0 && RestoreGameplay.isDeadDueToTimeOver == 1) {
				timeoverTexture = ResourcesManager.TextureLoader.LoadUITextureSprite ("TimeOver_T512_RGBA4");
				// If loading fails, the game-over texture stays and an error is logged.
				if (timeoverTexture == null) {
					Debug.LogError ("hahahaha");
				} else {
					gameObject.GetComponent<MeshRenderer> ().material.mainTexture = timeoverTexture;
				}
			}
		}
	}

	void Update()
	{

	}
}
