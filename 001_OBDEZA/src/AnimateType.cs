/// <summary>
/// Three animation kinds, Translate, Scale and Rotation, numbered 0 to 2 in order.
/// </summary>
public enum AnimateType{
	Translate,
	Scale,
	Rotation
}
