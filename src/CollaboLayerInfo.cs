/// <summary>
/// コラボのレイヤー情報
/// </summary>
public class CollaboLayerInfo : AdditionalWorldLayerInfo {

    /// <summary>
    /// Passes json and layerId unchanged to the base constructor and only fixes EventType to
    /// Collabo.
    /// </summary>
    public CollaboLayerInfo(JSONObject json, int layerId) : base(json, layerId) {}

    public override AdditionalWorldUtil.EventType EventType
	{
		get
		{
			return AdditionalWorldUtil.EventType.Collabo;
		}
	}
}
