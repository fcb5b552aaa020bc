using LitJson;

/// <summary>
/// Payload of UICommSliderPanel: catalogue kind, page to show, page count and items (may be null).
/// </summary>
public class UICommSliderPanelData
{
    public EnumList.CommIngType type;
    public int pageIndex;
    public int pageCount;
    public JsonData items;

    public UICommSliderPanelData(EnumList.CommIngType type, int pageIndex, int pageCount, JsonData items)
    {
        this.type = type;
        this.pageIndex = pageIndex;
        this.pageCount = pageCount;
        this.items = items;
    }
}
