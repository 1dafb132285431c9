/*
 * Counts the loaded monsters minus placeholder, gallery-filtered and high-id entries, and lazily
 * builds lookup tables from CSV files. The count is cached against the size of the monsters
 * dictionary, so it is only recomputed when that size changes. Each table property loads its CSV
 * on first access and keeps the resulting dictionary for every later call.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public partial class Game : TOSProfiler.IProfilingDelegate
{
	public partial class Database
	{
		/// <summary>
		/// Monster創数
		/// </summary>
		/// <returns></returns>
		public int CountMonstersLessDummy()
		{
			// UpdateIllustratedBook/AchieveLoginBonusStatsの呼び出しで毎回2500件程度ループしてツラい。
			// モンスターユニークIdは、ゲームスタート時にLoadされ、その後追加・削除されない。
			// もし将来削除処理を実装するなら、ここでウソバレる。気をつけて欲しい。
			if(this._cachedCountMonsters == this.monsters.Count && 0 < this._cachedCountMonstersLessDummy){
				return this._cachedCountMonstersLessDummy;
			}
			int numDummyMonsters = 0;
			if (this.monsters.ContainsKey (0)) {
				++numDummyMonsters;
			}
			if (this.monsters.ContainsKey (Monster.DUMMYID)) {
				++numDummyMonsters;
			}

			int numGalleryPromotedMonsters = 0;
			// Gallery filter ids are subtracted only when they exist in monsters; a null filter
			// subtracts nothing.
			if (runtimeData.galleryFilter != null)
			{
				foreach(var monsterId in runtimeData.galleryFilter)
				{
					if (monsters.ContainsKey(monsterId))
						numGalleryPromotedMonsters++;
				}
			}
			
			int numSpecialMonsters = 0;
			foreach (var monsterId in this.monsters.Keys) {
				// The test is strict, so id 50000 itself is still counted.
				if (50000 < monsterId) {
					++numSpecialMonsters; // Zero9以降の特殊モンスターは判定外とする
				}
			}
			this._cachedCountMonsters = this.monsters.Count;
			// Example: 2500 monsters holding ids 0 and DUMMYID, 3 filtered gallery ids and 10 ids
			// above 50000 give 2500 - 2 - 3 - 10 = 2485.
			this._cachedCountMonstersLessDummy = this.monsters.Count - numDummyMonsters - numGalleryPromotedMonsters - numSpecialMonsters;

			return this._cachedCountMonstersLessDummy;
		}
		
		public Dictionary<int, User.LevelSetting> userLevelSettings
		{
			get
			{
				// The field is assigned before loading, so a missing CSV leaves an empty
				// dictionary cached and no reload is ever tried.
				if (this._userLevelSettings == null)
				{
					this._userLevelSettings = new Dictionary<int, User.LevelSetting>();

					var file = ResourcesManager.CSVManager.instance.Load(CsvId.LevelSetting);
					if (file != null)
					{
						int numRow = file.NumRow();
						// Reading stops at numRow - 1, so the file's final row is never read.
						for (int i = 0; i < numRow - 1; ++i)
						{
							int level = file.GetInt(i, 0, 0);
							// Rows whose first column reads as 0 carry no level and are skipped.
							if (level == 0)
								continue;

							int exp = file.GetInt(i, 1, 0);
							int stamina = file.GetInt(i, 2, 0);
							int teamSize = file.GetInt(i, 3, 0);
							int teamRoom = file.GetInt(i, 4, 0);
							
							// Dictionary.Add throws if a level appears twice in the CSV.
							this._userLevelSettings.Add(level, new User.LevelSetting()
								{
									exp = exp, 
									stamina = stamina, 
									teamSize = teamSize, 
									teamRoom = teamRoom,
								});
						}
					}
				}
				
				return this._userLevelSettings;
			}
		}
		public Dictionary<int, ArenaUser.LevelSetting> userArenaLevelSettings
		{
			get
			{
				if (this._userArenaLevelSettings == null)
				{
					this._userArenaLevelSettings = new Dictionary<int, ArenaUser.LevelSetting>();

					var file = ResourcesManager.CSVManager.instance.Load(CsvId.ArenaLevelSetting);
					if (file != null)
					{
						int numRow = file.NumRow();
						for (int i = 0; i < numRow - 1; ++i)
						{
							int level = file.GetInt(i, 0, 0);
							if (level == 0)
								continue;
							
							// This follows the same load pattern, but only the exp column is kept
							// for each arena level.
							this._userArenaLevelSettings.Add(level, new ArenaUser.LevelSetting()
							{
								exp = file.GetInt(i, 1, 0)
							});
						}
					}
				}
				
				return this._userArenaLevelSettings;
			}
		}
		public Dictionary<int, FeverSkillObject.FeverSkillType> feverskillTypes
		{
			get
			{
				if (this._feverskillTypes == null) {
					this._feverskillTypes = new Dictionary<int, FeverSkillObject.FeverSkillType> ();

					var file = ResourcesManager.CSVManager.instance.Load (CsvId.FeverSkillType);
					if (file != null) {
						int numRow = file.NumRow ();
						for (int i = 0; i < numRow - 1; ++i) {
							int skillId = file.GetInt (i, 0, 0);
							if (skillId == 0)
								continue;

							// The second column is cast straight to the enum, so any integer is
							// stored as it is.
							this._feverskillTypes.Add (skillId, (FeverSkillObject.FeverSkillType)file.GetInt (i, 1, 0));
						}
					}
				}

				return this._feverskillTypes;
			}
		}

		public Dictionary<int, FeverSkillObject.ActualFeverSkillType> actualFeverskillTypes
		{
			get
			{
				if (this._actualFeverskillTypes == null) {
					this._actualFeverskillTypes = new Dictionary<int, FeverSkillObject.ActualFeverSkillType> ();

					var file = ResourcesManager.CSVManager.instance.Load (CsvId.ActualFeverSkillType);
					if (file != null) {
						int numRow = file.NumRow ();
						for (int i = 0; i < numRow - 1; ++i) {
							int skillId = file.GetInt (i, 0, 0);
							if (skillId == 0)
								continue;

							// This has the same row layout and skipping rules as feverskillTypes,
							// but reads the ActualFeverSkillType CSV.
							this._actualFeverskillTypes.Add (skillId, (FeverSkillObject.ActualFeverSkillType)file.GetInt (i, 1, 0));
						}
					}
				}

				return this._actualFeverskillTypes;
			}
		}
	}

}
