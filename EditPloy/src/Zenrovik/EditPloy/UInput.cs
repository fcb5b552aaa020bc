namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The typed-value fields a tool shows (their texts, e.g. the height in mm under 厚度). The host
    /// reads Pairs to show them and passes what the user types to the tool's SetPropertie.
    /// </summary>
    public static class UInput
    {
        public static InputPair[] Pairs = new InputPair[0];

        public static void SetActiveAll(bool active)
        {
        }

        public static void Switch(int index)
        {
        }

        public static void SetText(InputPair[] pairs)
        {
            Pairs = pairs;
        }
    }

    public class InputPair
    {
        public string text;

        public InputPair(string label, string text)
        {
            this.text = text;
        }
    }
}
