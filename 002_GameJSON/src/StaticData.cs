/// <summary>
/// Shared battle values that several skills hand to each other.
/// </summary>
public static class StaticData
{
	/// <summary>
	/// The damage a "can survive" skill last prevented: the skill that cuts lethal damage stores
	/// the amount it took away, and a reflecting skill reads it back to strike with it.
	/// </summary>
	public static class CanSurviveHandler
	{
		static float _damage;

		public static void SetDamage(float damage)
		{
			_damage = damage;
		}

		public static float GetDamage()
		{
			return _damage;
		}

		public static void Reset()
		{
			_damage = 0f;
		}
	}
}
