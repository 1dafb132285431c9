/*
 * Grid of rune gallery entries. Each rune in the filtered gallery shows as a full icon if its
 * feverId is in the appeared set, and as an unseen placeholder otherwise. The sort type is read
 * from shared runtime sorting state and limited to an allowed list that holds only ID. The scroll
 * position lives in a static field, so it survives leaving and re-entering the view. The left and
 * right buttons switch to the neighbouring gallery views.
 */
using System.Collections.Generic;

public class Photo_Gallery_View : Photo_BaseGrid_View
{
	/// <summary>
	/// Static, so the scroll position is shared by every instance and kept between visits.
	/// </summary>
	private static float _storedPosition;

	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.ID
	};

	/// <summary>
	/// Falls back to the first allowed type when the stored value is not in the list. For example,
	/// a stored RARITY reads back as ID.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.RuneGallery;
			if (!_availableSortType.Contains(sortType))
			{
				return _availableSortType[0];
			}
			return sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.RuneGallery = (int)value;
		}
	}

	private SortType _lastSortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.lastRuneGallery;
			if (!_availableSortType.Contains(sortType))
			{
				return _availableSortType[0];
			}
			return sortType;
		}
		set
		{
			if (value != SortType.SKILL)
			{
				Game.runtimeData.currentSortingType.lastRuneInventory = (int)value;
			}
		}
	}

	public override List<DataCardIcon> CreateDataCardList()
	{
		List<DataCardIcon> list = new List<DataCardIcon>();
		// The button label is updated on every rebuild, so it always names the sort that is
		// applied.
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		// Sorting runs before the filtered list is read, and icons are added in that list's order.
		Game.SortRunesGallery(_sortType, _lastSortType, false);
		List<Rune> filteredRunesGallery = Game.GetFilteredRunesGallery();
		DataCardIcon item;
		using (List<Rune>.Enumerator enumerator = filteredRunesGallery.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Rune current = enumerator.Current;
				// Seen runes carry their full data. Unseen ones carry only the feverId.
				if (Game.runtimeData.appearedRuneIds.Contains(current.feverId))
				{
					item = new DataCardIcon(current, DataCardIcon.Type.GALLERY_RUNES);
				}
				else
				{
					item = new DataCardIcon(DataCardIcon.Type.GALLERY_RUNES_UNSEEN, current.feverId);
				}
				list.Add(item);
			}
		}
		return list;
	}

	public override float GetStoredPosition()
	{
		return _storedPosition;
	}

	public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	public override void SetStoredPosition(float position)
	{
		_storedPosition = position;
	}

	protected override bool _ShowFilter()
	{
		return true;
	}

	public override void LeftPressed()
	{
		ViewController.SwitchView(ViewIndex.PREFERENCES_GALLERY, null, null);
	}

	public override void RightPressed()
	{
		ViewController.SwitchView(ViewIndex.RUNES_GALLERY, null, null);
	}
}
