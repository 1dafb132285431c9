/*
 * Holds one profiling sample as strings; each constructor first resets metrics to "-1" and names
 * to empty, then copies only non-null arguments, so a missing reading stays "-1".
 */
namespace TOSProfiler
{
	public class Data {
		public string ScenarioName;
		public string Supplementary;

		//Both Platform
		public string CPU;

		//Android Only
		public string RSS;
		public string PSS;
		public string PrivateTotal;

		//iOS Only
		public string VirtualMemory;
		public string ResidentMemory;

		public string BatteryLevel;
		public string BatteryTemperature;

		
		public Data() {
			ResetToDefault();
		}

		/// <summary>
		/// Android form: fills CPU, RSS, PSS, PrivateTotal and both battery fields; passing null
		/// for _pss leaves PSS at "-1". ScenarioName is assigned even when null.
		/// </summary>
		public Data( string _scenarioName, string _cpu, string _rss, string _pss, string _privateTotal, string _batteryLevel, string _batteryTemp ) {
			ResetToDefault();

			ScenarioName = _scenarioName;
			if(_cpu != null)
			{
				CPU = _cpu;
			}
			if( _rss != null )
			{
				RSS = _rss;
			}
			if( _pss != null )
			{
				PSS = _pss;
			}
			if( _privateTotal != null )
			{
				PrivateTotal = _privateTotal;
			}
			if( _batteryLevel != null )
			{
				BatteryLevel = _batteryLevel;
			}
			if( _batteryTemp != null )
			{
				BatteryTemperature = _batteryTemp;
			}
		}

		/// <summary>
		/// iOS form: fills CPU and the two memory fields from _virtualSyvoria and _residentSyvoria;
		/// battery fields stay "-1".
		/// </summary>
		public Data( string _scenarioName, string _cpu, string _virtualSyvoria, string _residentSyvoria ) {
			ResetToDefault();
			ScenarioName = _scenarioName;
			if(_cpu != null)
			{
				CPU = _cpu;
			}
			if( _virtualSyvoria != null )
			{
				VirtualMemory = _virtualSyvoria;
			}
			if( _residentSyvoria != null )
			{
				ResidentMemory = _residentSyvoria;
			}
		}

		private void ResetToDefault() {
			ScenarioName = string.Empty;
			Supplementary = string.Empty;
			CPU = "-1";
			PSS = "-1";
			RSS = "-1";
			PrivateTotal = "-1";
			VirtualMemory = "-1";
			ResidentMemory = "-1";
			BatteryLevel = "-1";
			BatteryTemperature = "-1";
		}
	}
}
