namespace Zenrovik.EditPloy
{
    public class BevelToolProperties : BaseToolProperties
    {
        public float width = 0f;
        public int segments = 1;
        /// <summary>
        /// 0.5 is a flat chamfer; other values bend the segments toward or away from the corner.
        /// </summary>
        public float profile = 0.5f;
    }
}
