/// <summary>
/// Holds a version string as a compile-time constant, so code that references it embeds the value
/// when that code is built.
/// </summary>
public class AMMSettings {
	public const string VERSION_NUMBER = "1.5";
}
