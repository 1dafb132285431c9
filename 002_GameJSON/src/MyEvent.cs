/*
 * Keeps parameterless callbacks ordered by priority in two parallel lists that Add and Remove
 * update at the same index. Invoke calls them from highest to lowest priority.
 */
using System;
using System.Collections.Generic;

public class MyEvent {
	private List<VoidDelegate> _delegates=new List<VoidDelegate>();
	private List<int> _priority=new List<int>();

	public MyEvent(int initPoolSize=20){
		_delegates.Capacity=initPoolSize;
		_priority.Capacity=initPoolSize;
	}
	
	/// <summary>
	/// Inserts before the first strictly lower priority, so equal priorities keep the order they
	/// were added.
	/// </summary>
	public void Add(VoidDelegate del, int priority=0){
		for(int delIndex=0; delIndex<_delegates.Count; delIndex++){
			if(priority>_priority[delIndex]){
				_delegates.Insert(delIndex, del);
				_priority.Insert(delIndex, priority);
				return;
			}
		}
		_delegates.Add(del);
		_priority.Add(priority);
	}
	
	public bool Remove(VoidDelegate del){
		int del2=_delegates.IndexOf(del);
		// Only the first match is removed; false means the callback was absent.
		if(del2<0) return false;
		
		_delegates.RemoveAt(del2);
		_priority.RemoveAt(del2);
		return true;
	}
	
	public void Invoke(){
		// Count is re-read on every pass, so adding or removing entries during a callback changes
		// which later entries run.
		for(int delIndex=0; delIndex<_delegates.Count; delIndex++){
			_delegates[delIndex]();
		}
	}
}
