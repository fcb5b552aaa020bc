namespace Zenrovik.EditPloy
{
    public class BevelToolPropertiesNoValidate : BaseToolProperties
    {
        /// <summary>
        /// Halves the width until the bevelled faces stay valid.
        /// </summary>
        public bool clampOverlap = true;
    }
}
