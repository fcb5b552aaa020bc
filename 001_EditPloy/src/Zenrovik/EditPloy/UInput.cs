namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The typed-value fields a tool shows (label and text, e.g. 厚度 = height in mm). The host
    /// reads Pairs to show them and passes what the user types to the tool's SetPropertie.
    /// </summary>
    public static class UInput
    {
        public static InputPair[] Pairs = new InputPair[0];
        public static bool Active = false;
        /// <summary>
        /// Index of the field that takes the keyboard, -1 for none.
        /// </summary>
        public static int Focus = -1;

        public static void SetActiveAll(bool active)
        {
            Active = active;
            if (!active)
            {
                Focus = -1;
            }
        }

        public static void Switch(int index)
        {
            Active = true;
            Focus = index;
        }

        public static void SetText(InputPair[] pairs)
        {
            Pairs = pairs;
            Active = true;
        }
    }

    public class InputPair
    {
        public string label;
        public string text;

        public InputPair(string label, string text)
        {
            this.label = label;
            this.text = text;
        }
    }
}
