using UnityEngine;

/// <summary>
/// A merchandise row (arena combat rewards, guild gold store, tournament and event shops): the
/// left box tells what it is and how many are left, the right box its price. Subclasses write the
/// boxes for their kind of merchandise. Shown alone in a purchase dialog, it is let go with
/// OnExitDidFinish.
/// </summary>
public class ScrollMenuOptionMerchandise : ScrollMenuOption
{
	public GameObject leftBox;
	public GameObject rightBox;
	public TextContent type_TC;
	public TextContent price_TC;
	public Button icon_Btn;

	private Merchandise _merchandise;
	private bool _showNewMark;
	private bool _iconTouchEnabled = true;

	/// <summary>
	/// Shows merchandise at once (not through a list); showNew marks it new.
	/// </summary>
	public void Init(Merchandise merchandise, bool showNew = true)
	{
		_showNewMark = showNew;
		_showNew = showNew;
		data = merchandise;
		_Init();
	}

	protected override void _Init()
	{
		_merchandise = data as Merchandise;
		if (_merchandise == null)
		{
			return;
		}
		SetLeftBoxTC(_merchandise);
		SetRightBoxTC(_merchandise);
	}

	/// <summary>
	/// What is left: the remaining count (the box hides when nothing is to tell).
	/// </summary>
	protected virtual void SetLeftBoxTC(Merchandise merchandise)
	{
		bool show = merchandise.remaining > 0;
		if (leftBox != null)
		{
			leftBox.SetActive(show);
		}
		if (type_TC != null)
		{
			type_TC.gameObject.SetActive(show);
			type_TC.Text = show ? Locale.t("LABEL_1153", "@num", merchandise.remaining) : string.Empty;
		}
	}

	protected virtual void SetRightBoxTC(Merchandise merchandise)
	{
		if (rightBox != null)
		{
			rightBox.SetActive(price_TC != null && !string.IsNullOrEmpty(price_TC.Text));
		}
	}

	/// <summary>
	/// Whether the icon answers taps (off inside a purchase dialog).
	/// </summary>
	public void SetEnableIconTouch(bool enable)
	{
		_iconTouchEnabled = enable;
		if (icon_Btn != null)
		{
			icon_Btn.enable = enable;
		}
	}

	/// <summary>
	/// The row is done with (its dialog closed): it goes away.
	/// </summary>
	public void OnExitDidFinish()
	{
		Destroy(gameObject);
	}
}
