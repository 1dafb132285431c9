/*
 * Builds three views of the same guild emblem, each under its own transform: a small icon, an icon
 * and a flag.
 */
using UnityEngine;

public class GuildEmblem_Preview : MonoBehaviour {
	public Transform smallIcon_T;
	public Transform icon_T;
	public Transform flag_T;

	public void Setup( GuildEmblem emblemData ) {
		EmblemIcon.Create( emblemData, smallIcon_T ).SetType( EmblemIcon.Type.SMALL_ICON );
		EmblemIcon.Create( emblemData, icon_T ).SetType( EmblemIcon.Type.ICON );
		EmblemIcon.Create( emblemData, flag_T ).SetType( EmblemIcon.Type.FLAG );
	}
}
