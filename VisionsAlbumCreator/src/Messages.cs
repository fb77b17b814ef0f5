/// <summary>
/// Exception texts of the designer.
/// </summary>
internal static class Messages
{
	public const string EXL_LayerConfigurationNull = "The configuration type of the layer is not registered.";
}
