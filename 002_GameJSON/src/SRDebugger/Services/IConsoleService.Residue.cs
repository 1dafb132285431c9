namespace SRDebugger.Services
{
	/// <summary>
	/// The debugger's console: it tells its listeners (Updated, with itself) when its entries
	/// change.
	/// </summary>
	public interface IConsoleService
	{
	}
}
