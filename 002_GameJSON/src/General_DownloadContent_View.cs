/*
 * A scene view with no behavior of its own: entry checks and exit completion defer to the base
 * View, and the enter and exit calls do nothing but return 0.
 */
using UnityEngine;

//------------------------------------------
public class General_DownloadContent_View : View
{
	//-----------------------------------------
	public General_DownloadContent_View()
	{

    }

	//---------------------------------------
	public override bool ShouldEnterScene()
	{
	    return (base.ShouldEnterScene());
	}
	
	//---------------------------------------
	public override void OnEnterDidFinish()
	{
	}

	//---------------------------------------
	public override float OnEnter()
	{
        // Returns zero as the float result, with no entry work done.
        return 0;
    }
	
	//---------------------------------------
	public override float OnExit()
	{
	    return 0;
	}

	//----------------------
	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish();
	}
}
