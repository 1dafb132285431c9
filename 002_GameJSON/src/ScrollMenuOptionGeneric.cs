using UnityEngine;

/// <summary>
/// A plain list entry with one line of text: the video-recording entry (its text follows the
/// recording state) or any text given.
/// </summary>
public class ScrollMenuOptionGeneric : ScrollMenuOption
{
	public class Content
	{
		public enum Kind
		{
			General = 0,
			VideoRecord = 1,
		}

		public Kind kind;
		public string text = string.Empty;

		public Content(Kind kind, string text)
		{
			this.kind = kind;
			this.text = text ?? string.Empty;
		}

		public static Content CreateVideoRecord()
		{
			return new Content(Kind.VideoRecord, string.Empty);
		}

		public static Content CreateGeneralContent(string text)
		{
			return new Content(Kind.General, text);
		}

		/// <summary>The text shown: for the recording entry a stop mark while recording, else a record mark.</summary>
		public string DisplayText
		{
			get
			{
				if (kind != Kind.VideoRecord)
				{
					return text;
				}
				bool recording = ScreenRecord.GetInstance() != null && ScreenRecord.GetInstance().IsRecording();
				return recording ? "\u25A0 REC" : "\u25CF REC";
			}
		}
	}

	public TextContent title_TC;

	protected override void _Init()
	{
		Content content = data as Content;
		if (content != null && title_TC != null)
		{
			title_TC.Text = content.DisplayText;
		}
		_panel.panelType = ScrollMenuOptionPanel.PanelType.TYPE_B;
	}
}
