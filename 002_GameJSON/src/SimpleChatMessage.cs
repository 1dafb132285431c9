/*
 * Renders one chat line. Setup stores the data, shows its text, tints it by sender type and gives
 * the text material the font's texture. GetHeight then measures the laid-out text.
 */
using UnityEngine;

public class SimpleChatMessage : MessageBox_Base
{
	public TextContent text_TC;

	public Material text_mat;

	private MessageData_Simple _data;

	public override void Setup(MessageData_Base messageData, IScrollMessageList parent)
	{
		_parent = parent;
		data = messageData;
		_data = (MessageData_Simple)messageData;
		text_TC.Text = _data.displayMessage;
		if (_data.senderType == MultiPlayChatSenderType.Player)
		{
			text_TC.textmesh.color = new Color(240f, 240f, 0f, 255f);
		}
		else
		{
			text_TC.textmesh.color = new Color(240f, 240f, 240f, 255f);
		}
		// Copying the font atlas texture into text_mat lets the renderer draw the glyphs with that
		// material.
		Texture mainTexture = text_TC.textmesh.font.material.mainTexture;
		text_mat.mainTexture = mainTexture;
		text_TC.renderer.material = text_mat;
	}

	public override float GetHeight()
	{
		return Common.GetAccurateBoundHeight(text_TC.textmesh);
	}

	public override void CleanUp()
	{
		data = null;
		_data = null;
	}
}
