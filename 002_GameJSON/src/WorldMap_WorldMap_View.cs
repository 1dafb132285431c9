using UnityEngine;

/// <summary>
/// The world map screen as its zone buttons and map icons use it: hovering a zone shows the
/// zone's name on a label (on the right or left side) and plays the zone-change sound once per
/// hover; leaving hides the label. _currentZoneType is the zone the label is showing.
/// </summary>
public class WorldMap_WorldMap_View : View
{
	public GameObject worldMapLabel_GO;
	public TextContent worldMapLabel_TC;
	public Vector3 labelRightPosition = new Vector3(160f, 0f, -20f);
	public Vector3 labelLeftPosition = new Vector3(-160f, 0f, -20f);

	public bool ZoneChangeSoundPlayed;
	public Zone.Type _currentZoneType = Zone.Type.NONE;

	public WorldMap_Arena arena;   // the arena's button on the map

	private string _label = string.Empty;
	private bool _labelShown;

	/// <summary>
	/// The map's arena button is set up and enters the arena (signed in first) when tapped; its label is the arena
	/// menu's title (no caller names one).
	/// </summary>
	public override void Setup(ViewData data)
	{
		base.Setup(data);
		arena.SetWorldMapLabel(this, Locale.t("LABEL_1190"));
		arena.Setup();
		arena.onTap = () =>
		{
			arena.Click();
			ArenaManager.GetInstance().EnterArenaMainView();
		};
	}

	/// <summary>
	/// A zone button is hovered: its zone's name is shown when the zone is open.
	/// </summary>
	public void ButtonHover(WorldMapZoneButton button)
	{
		Zone zone = button != null ? button.zone : null;
		if (zone == null)
		{
			return;
		}
		ZoneChangeSoundPlayed = false;
		if (zone.type == _currentZoneType && _labelShown)
		{
			return;
		}
		_currentZoneType = zone.type;
		if (zone.isAvailable)
		{
			ShowWorldMapLabel(string.IsNullOrEmpty(button.zoneName) ? zone.name : button.zoneName, true);
		}
		else
		{
			HideWorldMapLabel();
		}
	}

	public void ButtonLeave()
	{
		_currentZoneType = Zone.Type.NONE;
		HideWorldMapLabel();
	}

	/// <summary>
	/// Shows label on the right (isRight) or left of the map; the zone-change sound plays once
	/// until ZoneChangeSoundPlayed is cleared again.
	/// </summary>
	public void ShowWorldMapLabel(string label, bool isRight)
	{
		_label = label ?? string.Empty;
		_labelShown = true;
		if (worldMapLabel_TC != null)
		{
			worldMapLabel_TC.Text = _label;
		}
		if (worldMapLabel_GO != null)
		{
			worldMapLabel_GO.SetActive(true);
			worldMapLabel_GO.transform.localPosition = isRight ? labelRightPosition : labelLeftPosition;
		}
		if (!ZoneChangeSoundPlayed)
		{
			AudioController.sfx.Play(TOS.SfxId.WORLDMAP_ZONECHANGE);
			ZoneChangeSoundPlayed = true;
		}
	}

	public void HideWorldMapLabel()
	{
		_labelShown = false;
		if (worldMapLabel_GO != null)
		{
			worldMapLabel_GO.SetActive(false);
		}
	}
}
