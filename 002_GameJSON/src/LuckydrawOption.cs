/// <summary>
/// One lucky-draw offer on the gacha pages: what it costs (consumeType) and how many draws
/// (quantity), the machine it plays on, its title and description, its bonus period and the
/// images, messages and special characters the page shows for it.
/// </summary>
public class LuckydrawOption
{
	/// <summary>
	/// The currency a draw is paid with.
	/// </summary>
	public enum Type
	{
		DIAMOND,
		FRIEND_POINT,
		KUJI,
	}

	/// <summary>
	/// Which draw the option is (single, ten at once, the B pool, tokens, the newcomer draw…).
	/// </summary>
	public enum luckyDrawConsume
	{
		NONE,
		DIAMOND,
		DIAMOND_DRAW_TEN,
		DIAMOND_B_POOL,
		DIAMOND_DRAW_TEN_B_POOL,
		NEWBIE_DIAMOND,
		TOKEN,
		KUJI,
	}

	public int id;
	public Type type;
	public string title = string.Empty;
	public string description = string.Empty;
	public MenuIcon.IconType menuIconType;
	public bool isSpecial;
	public TOS.DrawMachineType drawMachineType;
	public Game.Bonus bonus;
	public Game.Bonus adBonus;
	public int badgeCount;
	public bool isEnable = true;
	public string imageUrl = string.Empty;
	public string displayMessage = string.Empty;
	public string detailDescription = string.Empty;
	public int[] specialCharacter;
	public object extraData;
	public string luckyDrawAdImgUrl = string.Empty;
	public luckyDrawConsume consumeType = luckyDrawConsume.NONE;

	// How many draws a request makes.
	public int quantity = 1;
	// A kuji's total and drawn counts.
	public int kujiTotal;
	public int kujiCount;
	// Shown even outside its bonus period.
	public bool alwaysDisplay;

	public LuckydrawOption(int id, Type type, string title, string description, MenuIcon.IconType menuIconType, bool isSpecial, TOS.DrawMachineType drawMachineType, Game.Bonus bonus)
		: this(id, type, title, description, menuIconType, isSpecial, drawMachineType, bonus, 0, null, true, string.Empty, string.Empty, string.Empty, null, null, string.Empty, luckyDrawConsume.NONE)
	{
	}

	public LuckydrawOption(int id, Type type, string title, string description, MenuIcon.IconType menuIconType, bool isSpecial, TOS.DrawMachineType drawMachineType, Game.Bonus bonus,
		int badgeCount, Game.Bonus adBonus, bool isEnable, string imageUrl, string displayMessage, string detailDescription, int[] specialCharacter, object extraData, string luckyDrawAdImgUrl, luckyDrawConsume consumeType)
	{
		this.id = id;
		this.type = type;
		this.title = title ?? string.Empty;
		this.description = description ?? string.Empty;
		this.menuIconType = menuIconType;
		this.isSpecial = isSpecial;
		this.drawMachineType = drawMachineType;
		this.bonus = bonus ?? new Game.Bonus();
		this.badgeCount = badgeCount;
		this.adBonus = adBonus;
		this.isEnable = isEnable;
		this.imageUrl = imageUrl ?? string.Empty;
		this.displayMessage = displayMessage ?? string.Empty;
		this.detailDescription = detailDescription ?? string.Empty;
		this.specialCharacter = specialCharacter;
		this.extraData = extraData;
		this.luckyDrawAdImgUrl = luckyDrawAdImgUrl ?? string.Empty;
		this.consumeType = consumeType;
	}

	/// <summary>
	/// The option sparkles while its bonus or its advertised bonus is on.
	/// </summary>
	public bool hasSparkEffect
	{
		get { return (bonus != null && bonus.isInPeriod) || (adBonus != null && adBonus.isInPeriod); }
	}
}
