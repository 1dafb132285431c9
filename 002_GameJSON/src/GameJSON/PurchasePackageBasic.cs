using System;

namespace GameJSON
{
	// Token: 0x020045C6 RID: 17862
	public class PurchasePackageBasic
	{
		// Token: 0x04017FB1 RID: 98481
		public int type;

		// Token: 0x04017FB2 RID: 98482
		public int itemSet;

		// Token: 0x04017FB3 RID: 98483
		public int packageId;

		// Token: 0x04017FB4 RID: 98484
		public string title = string.Empty;

		// Token: 0x04017FB5 RID: 98485
		public int expired;

		// Token: 0x04017FB6 RID: 98486
		public int purchaseDate;

		// Token: 0x04017FB7 RID: 98487
		public int claimEndDate;

		// Token: 0x04017FB8 RID: 98488
		public int iconType;

		/// <summary>
		/// Maps a server icon number to the PACKAGE_n enum member by name, falling back to
		/// PACKAGE_1. For example, 3 parses as "PACKAGE_3".
		/// </summary>
		public static MenuIcon.IconType ConvertIconTypeToEnum(int iconType)
		{
			MenuIcon.IconType result = MenuIcon.IconType.PACKAGE_1;
			try
			{
				// Enum.Parse also accepts a numeric string, so "PACKAGE_-1" fails and falls back,
				// but any defined name matching "PACKAGE_n" succeeds.
				result = (MenuIcon.IconType)Enum.Parse(typeof(MenuIcon.IconType), "PACKAGE_" + iconType.ToString());
			}
			catch (ArgumentException)
			{
				// An unknown or undefined number throws ArgumentException, caught here so a new
				// server icon never breaks the menu.
				result = MenuIcon.IconType.PACKAGE_1;
			}
			return result;
		}
	}
}
