/// <summary>
/// The float counterpart of protectedIntArray, for the per-column damage records in runtimeData.
/// </summary>
public class protectedFloatArray {
}
