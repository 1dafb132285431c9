/*
 * CardRefine's Data extends BaseData with a Team and a RefineEvolveData. RefineEvolveData holds a
 * stage id, a floor id and a floor start script, which is empty by default.
 */
namespace GameJSON
{
	public class CardRefine : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public Team team;
			public RefineEvolveData refineEvolveData;

			public class RefineEvolveData
			{
				public int stageId;
				public int floorId;
				public string floorStartScript = string.Empty;
			}
		}
	}
}
