using LitJson;

/// <summary>
/// Payload of UICommSliderPanel: page to show and items (may be null).
/// </summary>
public class UICommSliderPanelData
{
    public int pageIndex;
    public JsonData items;

    public UICommSliderPanelData(EnumList.CommIngType type, int pageIndex, int pageCount, JsonData items)
    {
        this.pageIndex = pageIndex;
        this.items = items;
    }
}
