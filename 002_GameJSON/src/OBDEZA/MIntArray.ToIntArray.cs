namespace OBDEZA {
	/// <summary>
	/// The array's values as a plain int array, and the index of a value (array.IndexOf(v), as the
	/// static IndexOf(array, v)).
	/// </summary>
	public partial class MIntArray {
		public int IndexOf(int target) {
			return IndexOf(this, target);
		}

		public int[] ToIntArray() {
			int[] result = new int[myArr.Count];
			for (int i = 0; i < myArr.Count; i++) {
				result[i] = myArr[i].Value;
			}
			return result;
		}
	}
}
