/// <summary>
/// Describes one icon in a card grid: a Type tag plus the one or two payload fields its constructor
/// fills, with the rest left null. Constructors either wrap an object the caller already has or,
/// for some types, build one from an integer id. Readers pick the field to use from type, and
/// SetInitAction stores a callback that takes this icon and a GridViewDataCardIcon.
/// </summary>
public class DataCardIcon {
    public enum Type {
        NONE,
        INVENTORY_CARD,
        GROUP,
        ADD,
        REMOVE,
        MONSTER_CARD,
        UNSEEN,
        GALLERY,
        FAKE_MONSTER_CARD,
        FAKE_MONSTER_CARD_NOFRAME,
        ROOM_LIST,
        INVENTORY_RUNES,
        INVENTORY_RUNES_NONE,
        INVENTORY_RUNES_ADD,
        INVENTORY_RUNES_REMOVE,
        GALLERY_RUNES,
        GALLERY_RUNES_UNSEEN,
        AVG_ANONYMOUS,
        INVENTORY_ESSENCE,
        MERCHANT_ITEM,
        /// <summary>
        /// EMOJI is set to 21 while MERCHANT_ITEM is 19, so no member has 20 and the three members
        /// after EMOJI take 22, 23 and 24; changing this explicit value shifts them too.
        /// </summary>
        EMOJI = 21,
        INVENTORY_EVOLVEANDUPGRADE,
        INGREDIENT,
        MERCHANT_PURCHASESTAGE,
    }
    public Type type;
    public Card card = null;
    public Rune rune = null;
    public Ingredient ingredient = null;
    public RuneEssence essence = null;
    public Merchandise merchandise = null;
    public bool isAllFloorCleared = false;
    public Emoji emoji = null;
    public tk2dSpriteCollectionData collectionData = null;
    public System.Action<DataCardIcon, GridViewDataCardIcon> initAction;
    /// <summary>
    /// Stays -1 unless the MERCHANT_ITEM constructor sets it.
    /// </summary>
    public int merchandiseIndex = -1;
    /// <summary>
    /// Holds the raw index from the index constructor, or the monster id from the fake monster
    /// constructor; zero for the other constructors.
    /// </summary>
    public int setupIndex;
    /// <summary>
    /// Only MONSTER_CARD, GALLERY, INVENTORY_RUNES, INVENTORY_ESSENCE, GALLERY_RUNES and EMOJI get
    /// an object built from index; every other type keeps just setupIndex and collectionData.
    /// </summary>
    public DataCardIcon(Type type, int index = 0, tk2dSpriteCollectionData collection = null) {
        this.type = type;
        setupIndex = index;
        collectionData = collection;
        if (type == Type.MONSTER_CARD) {
            card = new Card(index, 1, 1, 0, 0, 0, 0, false, 0);
        }
        if (type == Type.GALLERY) {
            card = new Card(index, 1, 1, 0, 0, 0, 0, false, 0);
        }
        if (type == Type.INVENTORY_RUNES) {
            rune = new Rune(index);
        }
        if (type == Type.INVENTORY_ESSENCE) {
            essence = new RuneEssence(index);
        }
        if (type == Type.GALLERY_RUNES) {
            rune = new Rune(index);
        }
        if (type == Type.EMOJI) {
            emoji = new Emoji(index);
        }
    }
    public DataCardIcon(Ingredient ingredient) {
        this.type = Type.INGREDIENT;
        this.ingredient = ingredient;
    }
    public DataCardIcon(Card card, Type type) {
        this.type = type;
        this.card = card;
    }
    public DataCardIcon(Card card) {
        this.type = Type.INVENTORY_CARD;
        this.card = card;
    }
    public DataCardIcon(Rune rune) {
        this.type = Type.INVENTORY_RUNES;
        this.rune = rune;
    }
    public DataCardIcon(Rune rune, Type type) {
        this.type = type;
        this.rune = rune;
    }
    public DataCardIcon(RuneEssence essence) {
        this.type = Type.INVENTORY_ESSENCE;
        this.essence = essence;
    }
    public DataCardIcon(RuneEssence essence, Type type) {
        this.type = type;
        this.essence = essence;
    }
    public DataCardIcon(Merchandise merchandise, int index) {
        this.type = Type.MERCHANT_ITEM;
        this.merchandise = merchandise;
        this.merchandiseIndex = index;
    }
    /// <summary>
    /// Builds its card from monsterid with the same arguments as the MONSTER_CARD case, so this
    /// icon carries both the merchandise and a monster card.
    /// </summary>
    public DataCardIcon(Merchandise merchandise, int monsterid, bool isCleared) {
        this.type = Type.MERCHANT_PURCHASESTAGE;
        this.card = new Card(monsterid, 1, 1, 0, 0, 0, 0, false, 0);
        this.merchandise = merchandise;
        this.isAllFloorCleared = isCleared;
    }
    /// <summary>
    /// Unlike the purchase-stage constructor, no Card is made here; the monster id is kept only in
    /// setupIndex, and noFrame just switches the type.
    /// </summary>
    public DataCardIcon(int monsterId, bool noFrame = false) {
        this.type = Type.FAKE_MONSTER_CARD;
        if(noFrame) {
            this.type = Type.FAKE_MONSTER_CARD_NOFRAME;
        }
        setupIndex = monsterId;
    }
    public void SetInitAction(System.Action<DataCardIcon, GridViewDataCardIcon> action) {
        this.initAction = action;
    }
}
