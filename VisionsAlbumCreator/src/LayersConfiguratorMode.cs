/// <summary>
/// How the layer editors are requested while pages are chosen.
/// </summary>
public enum LayersConfiguratorMode
{
	SingleRequest
}
