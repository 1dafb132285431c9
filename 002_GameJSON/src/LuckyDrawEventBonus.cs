/// <summary>
/// 加成獎勵類別。
/// 將Server給予的加成獎勵JSON（LuckyDrawEventBonus）轉換為對應的類別。
/// </summary>
public class LuckyDrawEventBonus {
	public int drawCount;//使用此加成功能的次數（單抽一次為1，十連抽為10）
	public int diamondRequire;//使用此加成功能購買支付的鑽石數量
	/// <summary>
	/// The constructor overwrites this empty default with whatever msg is passed, including null.
	/// </summary>
	public string bonusMsg = string.Empty;

	public LuckyDrawEventBonus(int count,int require,string msg){
		this.drawCount = count;
		this.diamondRequire = require;
		this.bonusMsg = msg;
	}
}
