using System;
using System.Reflection;

/// <summary>
/// The client's version, read from the game assembly: VERSION is major.minor, REVISION the build
/// number.
/// </summary>
public class VersionConfig
{
	static readonly Version _assemblyVersion = typeof(VersionConfig).Assembly.GetName().Version ?? new Version(0, 0, 0, 0);

	public static readonly double VERSION = _assemblyVersion.Major + _assemblyVersion.Minor / 100.0;
	public static readonly int REVISION = Math.Max(0, _assemblyVersion.Build);
}
