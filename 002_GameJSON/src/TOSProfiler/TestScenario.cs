/*
 * App checkpoints to profile; Measure stores name.ToString(), so Data.ScenarioName holds e.g.
 * "World_Map".
 */
namespace TOSProfiler
{
	public class TestScenario {
		public enum Name : int
		{
			Profiler_Waiting_For_Event = 0,
			/// <summary>
			/// Later members are numbered implicitly, so Touch_To_Start is 1 and Boss_Battle is 12.
			/// </summary>
			Touch_To_Start,
			Register_Account_Page,
			Start_Download_Patch,
			Finish_Download_Patch,
			Loaded_DLC_List,
			Finish_Download_DLC,
			World_Map,
			Play_Confirm,
			Clear_Game_Tip_box,
			Result_Panel,
			Enter_Battle,
			Boss_Battle,
			// No scenario running.
			None = -1
		}
	}
}
