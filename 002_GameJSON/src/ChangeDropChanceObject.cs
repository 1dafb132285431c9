/// <summary>
/// Bundles two VoidDelegateRefIntArrayInt callbacks, one stored as activate and one as deactivate,
/// with an integer priority. The constructor only stores the three values.
/// </summary>
public class ChangeDropChanceObject
{
	public VoidDelegateRefIntArrayInt	activateDelegate;
	public VoidDelegateRefIntArrayInt	deactivateDelegate;
	public int							priority;

	public ChangeDropChanceObject(VoidDelegateRefIntArrayInt activateDelegate, VoidDelegateRefIntArrayInt deactivateDelegate, int priority) {
		this.activateDelegate = activateDelegate;
		this.deactivateDelegate = deactivateDelegate;
		this.priority = priority;
	}
}
