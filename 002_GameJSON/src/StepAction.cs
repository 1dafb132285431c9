using System;
using System.Collections;

/// <summary>
/// One step of the game-play result sequence (WorldMap_GamePlayResult_Actions): the coroutine
/// that plays it, whether it waits for a tap before starting, and the coroutine a tap runs to
/// skip through it (none: the step cannot be skipped).
/// </summary>
public class StepAction
{
	public readonly bool _isPressToStart;
	public readonly IEnumeratorDelegate _autoPlayAction;
	public readonly IEnumeratorDelegate _pressSkipAction;

	public StepAction(bool isPressToStart, IEnumeratorDelegate autoPlayAction)
		: this(isPressToStart, autoPlayAction, null)
	{
	}

	public StepAction(bool isPressToStart, IEnumeratorDelegate autoPlayAction, IEnumeratorDelegate pressSkipAction)
	{
		_isPressToStart = isPressToStart;
		_autoPlayAction = autoPlayAction;
		_pressSkipAction = pressSkipAction;
	}
}
