/// <summary>
/// Rigidbody serialization choices: velocity only, angular velocity only, or all.
/// </summary>
public enum OnSerializeRigidBody {
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}
