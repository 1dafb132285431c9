namespace OBDEZA {
	/// <summary>
	/// The array's values as a plain int array.
	/// </summary>
	public partial class MIntArray {
		public int[] ToIntArray() {
			int[] result = new int[myArr.Count];
			for (int i = 0; i < myArr.Count; i++) {
				result[i] = myArr[i].Value;
			}
			return result;
		}
	}
}
