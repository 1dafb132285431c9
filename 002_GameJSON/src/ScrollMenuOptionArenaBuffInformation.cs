/*
 * Shows an arena buff message with a row of monster icons, one per cardContainers slot, taken from
 * a Content that holds a GameJSON.ArenaBuffedMonster. Icons come from CachedCardIconManager: _Init
 * first returns every icon it holds, then fetches a fresh one for each monster, and OnDestroy
 * returns them again. The option panel from the base Init is hidden, since this row draws only its
 * own text and icons.
 */
using UnityEngine;

public class ScrollMenuOptionArenaBuffInformation : ScrollMenuOption
{
    public class Content
    {
        public GameJSON.ArenaBuffedMonster arenaBuffedMonster;
        public SortType sortType = SortType.NONE;

        public Content(GameJSON.ArenaBuffedMonster arenaBuffedMonster, SortType sortType = SortType.NONE)
        {
            this.arenaBuffedMonster = arenaBuffedMonster;
            this.sortType = sortType;
        }
    }
    public TextContent buffInformation_TC;
    public Transform[] cardContainers;

    public GridViewDataCardIcon[] _cardIcons;

    private void _SetIcon(int monsterIcon, int slotIndex, SortType sortType = SortType.NONE)
    {
        if (_cardIcons == null)
        {
            // The array is sized to the slot count, so the monsters list must not be longer than
            // cardContainers.
            _cardIcons = new GridViewDataCardIcon[cardContainers.Length];
        }

        // An icon is fetched from the cache only for an empty slot, and after ReleaseAllIcon every
        // slot is empty again.
        if (_cardIcons[slotIndex] == null)
        {
            _cardIcons[slotIndex] = ResourcesManager.CachedCardIconManager.GetIcon();
            _cardIcons[slotIndex].CleanTap();
            _cardIcons[slotIndex].passThrough = true;
            _cardIcons[slotIndex].enableHover = false;
        }

        DataCardIcon cardData = null;
        cardData = new DataCardIcon(monsterIcon, false);

        // The init action hides the text background and favourite marker on the icon's prefab.
        cardData.SetInitAction((_data, prefab) =>
        {
            prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
            prefab.addOn.myFav.gameObject.SetActive(false);
        });

        _cardIcons[slotIndex].Init(cardData);
        // Parenting to the slot and resetting position and scale places the icon exactly on its
        // container.
        _cardIcons[slotIndex].transform.parent = cardContainers[slotIndex];
        _cardIcons[slotIndex].transform.localPosition = Vector3.zero;
        _cardIcons[slotIndex].transform.localScale = Vector3.one;
    }

    protected override void _Init()
    {
        Content content = data as Content;
        // Releasing first returns icons from a previous Init to the cache, so re-initialising a
        // reused row does not keep extra icons.
        ReleaseAllIcon();
        if (content.arenaBuffedMonster != null)
        {
            // The message text changes only when arenaBuffedMonster is present. Otherwise the
            // earlier text stays.
            this.buffInformation_TC.Text = content.arenaBuffedMonster.message;

            if (content.arenaBuffedMonster.monsters != null)
            {
                for (int i = 0; i < content.arenaBuffedMonster.monsters.Length; i++)
                {
                    this._SetIcon(content.arenaBuffedMonster.monsters[i], i, SortType.NONE);
                }
            }
        }

        _panel.gameObject.SetActive(false);
    }

    private void ReleaseAllIcon()
    {
        if (_cardIcons != null)
        {
            for (int i = 0; i < _cardIcons.Length; ++i)
            {
                if (_cardIcons[i] != null)
                {
                    ResourcesManager.CachedCardIconManager.ReleaseIcon(_cardIcons[i]);
                }
            }
            // Nulling the array makes the next _SetIcon allocate a new one.
            _cardIcons = null;
        }
    }

    private void OnDestroy()
    {
        ReleaseAllIcon();
    }
}
