/// <summary>
/// Ids of the free-save entries ([id, length, data...]) read back by ForceLoad at restore.
/// </summary>
public enum UniqueFreeSaveID
{
	None = 0,
	BombGemV2EA = 1,
	SO_BossCannotDie = 3,
}
