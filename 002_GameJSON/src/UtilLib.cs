/// <summary>
/// The helpers of ConsoleApplication1.UtilLib (Swap, Parse) under the global name the battle code
/// uses; it adds nothing of its own.
/// </summary>
public class UtilLib : ConsoleApplication1.UtilLib
{
}
