using System;
using System.Collections.Generic;

/// <summary>
/// Holds two separate lists: the myEvent event and _delegates. Invoke with one argument fires both
/// (the call binds to the object overload); other argument counts fire only _delegates.
/// </summary>
public class MySimpleEvent {
	public event VoidDelegateObj myEvent;
	private List<Delegate> _delegates=new List<Delegate>();

	public MySimpleEvent(int initPoolSize=20){
		_delegates.Capacity=initPoolSize;
	}
	
	public void Invoke(object obj){
		if(myEvent!=null) myEvent(obj);
		Invoke(new object[]{obj});
	}
	public void Clear(){
		myEvent=null;
		_delegates.Clear();
	}
	public void Add(Delegate del){
		_delegates.Add(del);
	}
	public void Remove(Delegate del){
		// A delegate that is not in the list gives -1, which RemoveAt rejects with an exception.
		int del2=_delegates.IndexOf(del);
		_delegates.RemoveAt(del2);
	}
	public void Invoke(params object[] objs){
		for(int delIndex=0; delIndex<_delegates.Count; delIndex++){
			_delegates[delIndex].DynamicInvoke(objs);
		}
	}
}
