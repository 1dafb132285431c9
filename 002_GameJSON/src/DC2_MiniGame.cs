/// <summary>
/// The mini-game MiniGameHandler starts for Fever.RuneType.CRUSH2. Its own rules are not in the tree, so it
/// plays as the DC mini-game, which is what the handler falls back to for a type it has no game for.
/// </summary>
public class DC2_MiniGame : DC_MiniGame
{
}
