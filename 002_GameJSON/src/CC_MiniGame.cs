/// <summary>
/// The mini-game MiniGameHandler starts for Fever.RuneType.CHAIN. Its own rules are not in the tree, so it
/// plays as the DC mini-game, which is what the handler falls back to for a type it has no game for.
/// </summary>
public class CC_MiniGame : DC_MiniGame
{
}
