using System.Collections.Generic;

/// <summary>
/// Bill of materials: item ids and names aligned by index, and how many of each id are placed.
/// </summary>
public class BuildAsset
{
    public static List<string> excelIDs = new List<string>();
    public static List<string> excelNames = new List<string>();
    public static Dictionary<string, int> countDic = new Dictionary<string, int>();

    public static void CleanAll()
    {
        excelIDs.Clear();
        excelNames.Clear();
        countDic.Clear();
    }
}
