/// <summary>
/// Layers of the battle field by what lies on them, for GUILib.getLayerZPos: a treasure chest lies
/// on the field like a dropped card, on the dropped cards' layer.
/// </summary>
public static class LayerType
{
	public const GUIDepthLayer TREASUREDENDRISK = GUIDepthLayer.droppedCard;
}
