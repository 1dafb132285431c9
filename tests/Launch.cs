// Each test begins as a new process of the program would, where the battle's static state is concerned: no handler
// an earlier test hooked on the skills', the frame's or the touch's events, no player status, and the random sequences
// at their start, no arena user signed in, and the menu layer's header that of a normal screen.
using System;
using System.Collections;
using System.Reflection;
using Xunit.Sdk;

[assembly: Launch]

[AttributeUsage(AttributeTargets.Assembly)]
public class LaunchAttribute : BeforeAfterTestAttribute
{
	public override void Before(MethodInfo methodUnderTest)
	{
		foreach (Type type in new[] { typeof(SkillInstance), typeof(UpdateControl), typeof(iTouch) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
				else if (field.IsInitOnly && field.GetValue(null) is IDictionary) ((IDictionary)field.GetValue(null)).Clear();
				else if (field.IsInitOnly && field.GetValue(null) is IList) ((IList)field.GetValue(null)).Clear();
			}
		typeof(RandLib).TypeInitializer.Invoke(null, null);
		typeof(ArenaManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		MenuLayer.currentViewType = View.ViewType.NORMAL;   // no guild header left walking in by a test that ended on a guild screen
		Labyrinth.statusCounter = Labyrinth.statusBadCounter = Labyrinth.statusFeverCounter = 0;   // no player status yet
		foreach (PlayerStatus[] statuses in new[] { Labyrinth.status, Labyrinth.statusBad, Labyrinth.statusFever }) Array.Clear(statuses, 0, statuses.Length);
	}
}
