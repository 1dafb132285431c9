/*
 * Loads the dan list dialog prefab and keeps it in the static instance. It then places one badge
 * per tier of five dan levels, in rows of maxItemOnOneRow, and sizes the collider around the
 * placed badges.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arena_DanListDialog : MonoBehaviour {

	public float itemWidth;
	public float rowHeight;
	public int maxItemOnOneRow;
	public float badgeScaling;
	public float paddingY;
	public float upperBufferY;
	public static Arena_DanListDialog instance;
	public BoxCollider collider;

	List<Arena_DanBadge> danBadges = new List<Arena_DanBadge>();

	public static Arena_DanListDialog Create()
	{
		instance = ResourcesManager.PrefabLoader.Load<Arena_DanListDialog>(ResourcesManager.PrefabLoader.ID.Arena_DanListDialog_Prefab);
		instance.CreateContent();
		return instance;
	}

	public void CreateContent()
	{
		float lastX = 0;
		float lastY = upperBufferY;
		
		float xPos = 0;
		float yPos = upperBufferY;

		float badgeSize = 0;
		// The tier count is (currentArenaMaxDanLevel - 1) / 5 + 1, and badge i shows level (i - 1)
		// * 5 + 1. A max of 12 gives badges for 1, 6 and 11.
		for(int i = 1 ; i <= (ArenaManager.currentArenaMaxDanLevel - 1) / 5 + 1 ; i ++)
		{
			Arena_DanBadge badge = Arena_DanBadge.Create((i - 1)*5 + 1, transform,badgeScaling,Arena_DanBadge.DanBadgeDisplayType.ARENA_DANLIST);
			badge.transform.localPosition = new Vector3(xPos,yPos,-5);
			lastX = xPos;
			lastY = yPos;
			
			xPos += itemWidth;
			// After every maxItemOnOneRow-th badge, x returns to 0 and y drops by rowHeight.
			if(i%maxItemOnOneRow == 0 && i != 1)
			{
				yPos -= rowHeight;
				xPos = 0;
			}
			// The last badge gets LABEL_1576 appended and its arrow hidden.
			if(i == (ArenaManager.currentArenaMaxDanLevel - 1) / 5 + 1)
			{
				badge.danListDialog_TC.Text += "\n" + Locale.t("LABEL_1576");
				badge.arrow.gameObject.SetActive(false);
			}
			
			badgeSize = badge.danBadge.GetBounds().size.x;
		}
		

		// Centered halfway between 0 and the last badge's y, with a height of |lastY| plus
		// paddingY.
		collider.center = new Vector3(itemWidth*maxItemOnOneRow/2,lastY/2,0);
		collider.size = new Vector3(itemWidth*maxItemOnOneRow - 460 - badgeSize,Mathf.Abs(lastY)+ paddingY,0);	
	}
}
