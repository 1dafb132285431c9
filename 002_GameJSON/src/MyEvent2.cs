/*
 * Same priority-ordered callback list as MyEvent, except each callback receives the single T
 * argument passed to Invoke. Equal priorities run in the order they were added, and Remove drops
 * only the first match.
 */
using System.Collections.Generic;

public class MyEvent2<T> {
	/// <summary>
	/// Del has its own type parameter T1; the lists bind it to the class's T.
	/// </summary>
	public delegate void Del<T1>(T1 arg);
	private List<Del<T>> _delegates=new List<Del<T>>();
	private List<int> _priority=new List<int>();

	public MyEvent2(int initPoolSize=20){
		_delegates.Capacity=initPoolSize;
		_priority.Capacity=initPoolSize;
	}
	
	public void Add(Del<T> del, int priority=0){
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
	
	public bool Remove(Del<T> del){
		int del2=_delegates.IndexOf(del);
		if(del2<0) return false;
		
		_delegates.RemoveAt(del2);
		_priority.RemoveAt(del2);
		return true;
	}
	
	public void Invoke(T arg){
		for(int delIndex=0; delIndex<_delegates.Count; delIndex++){
			_delegates[delIndex](arg);
		}
	}
}
