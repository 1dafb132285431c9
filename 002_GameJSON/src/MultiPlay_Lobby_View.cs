/// <summary>The multiplayer lobby: the co-op lobby, joined to it (derived; its team printing included).</summary>
public class MultiPlay_Lobby_View : CoopPlay_Lobby_View {
}
