using System;
using System.Collections.Generic;

/// <summary>
/// One item offered by a merchant (shop, arena, guild, budo, stage purchase), built from the
/// server's GameJSON.Merchandise.
/// </summary>
public partial class Merchandise {
	public enum MerchantType {
		MERCHANT,
		ARENA,
		GUILD,
		BUDO,
		PURCHASE_STAGE,
	}

	public MerchantType merchantType = MerchantType.MERCHANT;
	public string merchandiseID = string.Empty;
	public int specialType;
	public int remaining;
	public long startTime;
	public long endTime;

	// specialType 0 is a plain item; any special type is the week's special offer.
	public bool isWeeklySpecialMerchandise {
		get {
			return specialType != 0;
		}
	}

	public Merchandise(GameJSON.Merchandise json, MerchantType merchantType = MerchantType.MERCHANT) {
		ParseFromJSON(json, merchantType);
	}

	public virtual void ParseFromJSON(GameJSON.Merchandise json, MerchantType merchantType = MerchantType.MERCHANT) {
		this.merchantType = merchantType;
		this.merchandiseID = json.id ?? string.Empty;
		this.specialType = json.specialType;
		this.remaining = json.remaining;
		this.startTime = json.startTime;
		this.endTime = json.endTime;
		ParseMore(json);
	}
}
