namespace Spine {
	/// <summary>
	/// A Constraint that can be updated by the AnimationState class.</summary>
	public interface IConstraint : IUpdatable {
		/// <summary>
		/// Order lets constraints be ranked so that updates run in a defined sequence.
		/// </summary>
		int Order { get; }
	}
}
