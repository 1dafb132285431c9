/// <summary>
/// The element names the Odin shot's tint switch uses (Type.Attribute.*), as the game's element
/// ids (the values of Element / ElementType): Water 1, Fire 2, Wind the third element (Grass 3),
/// Thunder the fourth (Light 4), Physical the fifth (Dark 5), Undefined no element (0).
/// They are constants so the switch over the monster's int element can name them.
/// </summary>
public partial class OdinShootEffect
{
	public static class Type
	{
		public static class Attribute
		{
			public const int Undefined = (int)ElementType.None;
			public const int Water = (int)ElementType.Water;
			public const int Fire = (int)ElementType.Fire;
			public const int Wind = (int)ElementType.Grass;
			public const int Thunder = (int)ElementType.Light;
			public const int Physical = (int)ElementType.Dark;
		}
	}
}
