namespace SRDebugger
{
	/// <summary>
	/// Where on the screen the debugger's trigger sits (IDebugTriggerService.Position).
	/// </summary>
	public enum PinAlignment
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}
}
