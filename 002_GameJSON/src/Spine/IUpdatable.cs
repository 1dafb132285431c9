using System.Linq;

namespace Spine {
	/// <summary>All runtime objects that can be updated by a call to Update() implement this interface, including Bone, IK Constraint and Path Constraint.</summary>
	public interface IUpdatable {
		/// <summary>Applies the current pose to the runtime object, ie calculates world transform from local one, IK to FK, etc.</summary>
		void Update ();
	}
}
