// Stand-in for the netDxf library (DXF writing): a single-line TEXT.
namespace netDxf.Entities
{
    public class Text : EntityObject
    {
        public string Value;
        public Vector2 Position;
        public double Height;

        public Text(string text, Vector2 position, double height)
        {
            Value = text;
            Position = position;
            Height = height;
        }

        internal override void Write(DxfWriter w) { w.Text(Value, Position, Height, 0, false, Color); }
    }
}
