/*
 * Base for screens that host a ListPrefab: it forwards the view lifecycle to the list, connects
 * item taps to the abstract OnItemTapped, and lets OnEnter and OnExit return the list's stagger
 * time. Nothing here assigns listPrefab, and while it is null each override defers only to View.
 */
using UnityEngine;


public abstract class ListView : View {

    protected ListPrefab listPrefab;
    private int _lastTopTime; // in order to achieve second click on whole page to return to bottom

    public abstract void OnItemTapped(object data, ScrollMenuOption listOption);

    public override void WillEnter() {
        if (listPrefab != null) {
            if (titleBar != null) {
                titleBar.SetGoTopAction( () => {
                    // A title bar tap counts as a second tap while the stored timestamp plus one
                    // still exceeds now: stored 100 and now 100 goes to the bottom, while now 101
                    // goes to the top.
                    if ( _lastTopTime + 1 > Common.getTimeStamp() ) {
                        _lastTopTime = 0;
                        listPrefab.goBot();
                    } else {
                        listPrefab.goTop();
                    }
                    _lastTopTime = Common.getTimeStamp();
                });
             }

            listPrefab.onItemTapped += this.OnItemTapped;
        }
        base.WillEnter();
    }

    public override float OnEnter() {
        if(listPrefab == null) {
            return base.OnEnter();
        }
        base.OnEnter();
        return  listPrefab.OnEnter();
    }

    public override void WillExit() {
        base.WillExit();
        if(listPrefab != null) {
            listPrefab.WillExit();
        }
    }

    public override float OnExit() {
        // With no item visible, the base exit timing is returned instead.
        if (listPrefab == null || listPrefab.GetSeenItemListCount() <= 0) {
            return base.OnExit();
        }
        base.OnExit();
        return  listPrefab.OnExit();
    }

	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish();
        if(listPrefab != null) {
            listPrefab.OnExitDidFinish();
        }
	}

    public override void OnEnterDidFinish() {
        base.OnEnterDidFinish();
    }

    public override bool ShouldEnterScene() {
        return base.ShouldEnterScene();
    }
}
