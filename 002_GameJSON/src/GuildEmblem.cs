/*
 * Describes a guild emblem as four indices into static lookup tables plus a lighten flag, and
 * converts it to and from a comma-separated string. ColorInt wraps a Unity Color so its channels
 * can be read and written as 0–255 integers. Each index property stores any value but reads back 0
 * when out of range, so the Get methods never index past a table end. Each level list has the same
 * length as the table beside it: 21 for backgrounds and patterns, 69 for emblems and 6 for emblem
 * colors.
 */
using UnityEngine;
using System;
using System.Linq;

public class ColorInt
{
	private Color _color = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// Integer channels are divided by 255, so 255 maps to 1.0 and 128 to about 0.502. Values
	/// outside 0–255 are not clamped here.
	/// </summary>
	public ColorInt(int r = 255, int g = 255, int b = 255, int a = 255)
	{
		_color = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int r
	{
		// Reads round up, so a stored channel of 0.5 gives 127.5, which is returned as 128.
		get { return Mathf.CeilToInt(_color.r * 255); }
		// Each setter rebuilds the whole Color from the other three channels read back as
		// integers. Those channels are therefore also snapped to whole 0–255 steps.
		set { _color = new ColorInt(value, g, b, a).color; }
	}

	public int g
	{
		get { return Mathf.CeilToInt(_color.g * 255); }
		set { _color = new ColorInt(r, value, b, a).color; }
	}

	public int b
	{
		get { return Mathf.CeilToInt(_color.b * 255); }
		set { _color = new ColorInt(r, g, value, a).color; }
	}

	public int a
	{
		get { return Mathf.CeilToInt(_color.a * 255); }
		set { _color = new ColorInt(r, g, b, value).color; }
	}
}

public class GuildEmblem
{
	//Colors
	public static int[] backgroundColorLevelList = new int[]
	{
		0,

		1, 
		1, 
		1, 
		1, 
		1, 

		2, 
		2, 
		2, 
		2, 
		2, 

		4, 
		4, 
		4,
		4,
		4,

		14,
		14,
		14,
		14,
		14,
	};

	public static Color[] backgroundColorList = new Color[]
	{
		new Color(1f, 1f, 1f, 1f),
		new Color(0.063f, 0.063f, 0.063f, 1f),
		new Color(0.705f, 0.705f, 0.705f, 1f),
		new Color(0.300f, 0.300f, 0.300f, 1f),

		new Color(0.576f, 0.498f, 0.329f, 1f),
		new Color(0.858f, 0.714f, 0.070f, 1f),

		new Color(1.000f, 0.525f, 0.000f, 1f),
		new Color(1.000f, 0.098f, 0.098f, 1f),
		new Color(0.611f, 0.165f, 0.529f, 1f),
		new Color(0.420f, 0.094f, 0.686f, 1f),

		new Color(0.160f, 0.251f, 0.611f, 1f),
		new Color(0.000f, 0.251f, 0.314f, 1f),
		new Color(0.157f, 0.643f, 0.643f, 1f),
		new Color(0.137f, 0.612f, 0.255f, 1f),
		new Color(0.141f, 0.412f, 0.000f, 1f),

		new Color(0.569f, 0.725f, 0.071f, 1f),
		new Color(1.000f, 0.812f, 0.388f, 1f),
		new Color(0.992f, 0.510f, 0.510f, 1f),
		new Color(0.729f, 1.000f, 0.663f, 1f),
		new Color(0.675f, 1.000f, 0.973f, 1f),
		new Color(0.980f, 0.675f, 1.000f, 1f),
	};

	/// <summary>
	/// GetPatternColor picks from this table by background index rather than by patternIndex. For
	/// example, background 7 gives (90, 10, 10).
	/// </summary>
	public static ColorInt[] patternColorList = new ColorInt[]
	{
		new ColorInt(r:255, g:255, b:255, a:255),
		new ColorInt(r:20, g:20, b:20, a:255),
		new ColorInt(r:70, g:70, b:70, a:255),
		new ColorInt(r:40, g:40, b:40, a:255),
		new ColorInt(r:70, g:55, b:40, a:255),
		new ColorInt(r:80, g:70, b:25, a:255),
		new ColorInt(r:90, g:55, b:10, a:255),
		new ColorInt(r:90, g:10, b:10, a:255),
		new ColorInt(r:70, g:20, b:80, a:255),
		new ColorInt(r:50, g:10, b:90, a:255),
		new ColorInt(r:10, g:30,b :90, a:255),
		new ColorInt(r:0, g:30, b:40, a:255),
		new ColorInt(r:10, g:80, b:90, a:255),
		new ColorInt(r:20, g:60, b:30, a:255),
		new ColorInt(r:10, g:50, b:0, a:255),
		new ColorInt(r:60, g:70, b:20,a:255),
		new ColorInt(r:109, g:94, b:41, a:255),
		new ColorInt(r:103, g:54, b:53,a:255),
		new ColorInt(r:93, g:101, b:60, a:255),
		new ColorInt(r:73, g:113, b:116, a:255),
		new ColorInt(r:123, g:96, b:124, a:255)
	};

	//Others
	private int _backgroundIndex;
	public int backgroundIndex {
		get
		{
			// Out-of-range values such as 21 or -1 read as 0, not as the nearest valid entry. The
			// raw value stays in the field.
			if (_backgroundIndex >= backgroundColorList.Count() || _backgroundIndex < 0)
				return 0;
			return _backgroundIndex;
		}
		set { _backgroundIndex = value; }
	}
	public static int[] patternLevelList = new int[]
	{
		0,
		1, 1, 1, 1, 1,
		3, 3, 3, 3, 3,
		5, 5, 5, 5, 5,
		13, 13, 13, 13, 13
	};

	public static string[] patternList = new string[]
	{
		"pattern00",
		"pattern01", "pattern02", "pattern03", "pattern04", "pattern05", 
		"pattern06", "pattern07", "pattern08", "pattern09", "pattern10", 
		"pattern11", "pattern12", "pattern13", "pattern14", "pattern15", 
		"pattern16", "pattern17", "pattern18", "pattern19", "pattern20"
	};

	private int _patternIndex = 0;
	public int patternIndex {
		get
		{
			if (_patternIndex >= patternList.Count() || _patternIndex < 0)
				return 0;
			return _patternIndex;
		}
		set { _patternIndex = value; }
	}

	public static int[] emblemLevelList = new int[]
	{
		0,
		5, 2, 2, 3, 1, 4, 1, 1, 2, 2,
		4, 3, 3, 4, 5, 5, 4, 2, 1, 3,
		5, 5, 4, 1, 3, 6, 6, 6, 6, 6, 
		7, 7, 7, 7, 7, 8, 8, 8, 8, 8, 
		9, 9, 9, 9, 9, 15, 15, 15, 15, 15, 
		9999,
		16, 16, 16, 16, 16,
		17, 17, 17, 17, 17,
		18, 18, 18, 18, 18,
		20, 20
	};

	public static string[] emblemList = new string[]
	{
		String.Empty,
		"emblem01", "emblem02", "emblem03", "emblem04", "emblem05", 
		"emblem06", "emblem07", "emblem08", "emblem09", "emblem10", 
		"emblem11", "emblem12", "emblem13", "emblem14", "emblem15", 
		"emblem16", "emblem17", "emblem18", "emblem19", "emblem20", 
		"emblem21", "emblem22", "emblem23", "emblem24", "emblem25", 
		"emblem26", "emblem27", "emblem28", "emblem29", "emblem30", 
		"emblem31", "emblem32", "emblem33", "emblem34", "emblem35", 
		"emblem36", "emblem37", "emblem38", "emblem39", "emblem40", 
		"emblem41", "emblem42", "emblem43", "emblem44", "emblem45", 
		"emblem46", "emblem47", "emblem48", "emblem49", "emblem50", 
		"emblem51", "emblem52", "emblem53", "emblem54", "emblem55", 
		"emblem56", "emblem58", "emblem59", "emblem60",
		"emblem61", "emblem62", "emblem63", "emblem64", "emblem65", 
		"emblem66", "emblem67", "emblem68", "emblem69"
	};

	public static int[] emblemColorLevelList = new int[]
	{
		0,
		1, 1, 1, 1, 1, 
	};

	public static Color[] emblemColorList = new Color[]
	{
		new ColorInt(r:255, g:255, b:255, a:255).color,
		new ColorInt(r:255, g:255, b:255, a:255).color,
		new ColorInt(r:180, g:180, b:180, a:255).color,
		new ColorInt(r:120, g:120, b:120, a:255).color,
		new Color(1f, 0.894f, 0.694f, 1f),
		new Color(1f, 0.745f, 0.545f, 1f)
	};

	private int _iconIndex = 0;
	public int iconIndex {
		get
		{
			if (_iconIndex >= emblemList.Count() || _iconIndex < 0)
				return 0;
			return _iconIndex;
		}
		set { _iconIndex = value; }
	}

	private int _iconColorIndex = 0;
	public int iconColorIndex {
		get
		{
			if (_iconColorIndex >= emblemColorList.Count() || _iconColorIndex < 0)
				return 0;
			return _iconColorIndex;
		}
		set { _iconColorIndex = value; }
	}

	private bool _isLighten = false;
	public bool isLighten
	{
		get { return _isLighten; }
		set { _isLighten = value; }
	}

	/// <summary>
	/// Tests the clamped indices, so an emblem holding only out-of-range values counts as empty.
	/// isLighten plays no part in the test.
	/// </summary>
	public bool isEmpty
	{
		get
		{
			if (backgroundIndex != 0)
				return false;
			if (patternIndex != 0)
				return false;
			if (iconIndex != 0)
				return false;
			if (iconColorIndex != 0)
				return false;
			return true;
		}
	}

	public GuildEmblem()
	{
		this.backgroundIndex = 0;
		this.patternIndex = 0;
		this.iconIndex = 0;
		this.iconColorIndex = 0;
		this.isLighten = false;
	}

	/// <summary>
	/// Values pass through the setters unchecked; range handling happens only when they are read.
	/// </summary>
	public GuildEmblem(int backgroundIndex, int patternIndex, int iconIndex, int iconColorIndex)
	{
		this.backgroundIndex = backgroundIndex;
		this.patternIndex = patternIndex;
		this.iconIndex = iconIndex;
		this.iconColorIndex = iconColorIndex;
		this.isLighten = false;
	}

	public GuildEmblem(int backgroundIndex, int patternIndex, int iconIndex, int iconColorIndex, bool isLighten)
	{
		this.backgroundIndex = backgroundIndex;
		this.patternIndex = patternIndex;
		this.iconIndex = iconIndex;
		this.iconColorIndex = iconColorIndex;
		this.isLighten = isLighten;
	}

	/// <summary>
	/// Parses up to five comma-separated fields in order: background, pattern, icon, icon color and
	/// lighten. Missing fields keep 0 and false, a field that fails int.TryParse becomes 0, and
	/// only a fifth field of exactly "1" sets isLighten. Extra fields are ignored. data must not be
	/// null, since Split is called on it.
	/// </summary>
	public GuildEmblem(string data)
	{
		var e = data.Split(',');
		if (e != null)
		{
			if (e.Length > 0)
			{
				int.TryParse(e[0], out _backgroundIndex);
			}
			if (e.Length > 1)
			{
				int.TryParse(e[1], out _patternIndex);
			}
			if (e.Length > 2)
			{
				int.TryParse(e[2], out _iconIndex);
			}
			if (e.Length > 3)
			{
				int.TryParse(e[3], out _iconColorIndex);
			}
			if (e.Length > 4)
			{
				_isLighten = (e[4] == "1");
			}
		}
	}

	/// <summary>
	/// Writes only the four clamped indices and never isLighten. So "3,2,10,1,1" parses and writes
	/// back as "3,2,10,1", and an icon index of 99 is written as 0.
	/// </summary>
	public override string ToString()
	{
		return string.Join(",", new string[4] {
			backgroundIndex.ToString(),
			patternIndex.ToString(),
			iconIndex.ToString(),
			iconColorIndex.ToString()
		});
	}

	public Color GetBackgroundColor()
	{
		return backgroundColorList[backgroundIndex];
	}

	public string GetPattern()
	{
		return patternList[patternIndex];
	}

	public Color GetPatternColor()
	{
		// Bounds are checked against patternColorList here because _backgroundIndex is read
		// directly rather than through the clamping property.
		if (_backgroundIndex >= patternColorList.Count() || _backgroundIndex < 0)
			return patternColorList[0].color;
		return patternColorList[_backgroundIndex].color;
	}

	/// <summary>
	/// Returns an empty string for index 0, and also for any out-of-range index, since that reads
	/// as 0.
	/// </summary>
	public string GetEmblem()
	{
		return emblemList[iconIndex];
	}

	public Color GetEmblemColor()
	{
		return emblemColorList[iconColorIndex];
	}
}
