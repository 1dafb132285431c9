/// <summary>Ids of the packed-texture images (TexManager: sheet &lt;&lt; 16 | image) loaded by name.</summary>
public static class AssetManager
{
	public static class AssetType
	{
		/// <summary>The mini-game background: sheet 0 (MiniGameBar), image 0.</summary>
		public const int MiniGame_BG = (0 << 16) | 0;
	}
}
