namespace Zenrovik.EditPloy
{
    public class PushPullToolPropertiesNoValidate : BaseToolProperties
    {
        /// <summary>
        /// Stops a push or pull at the nearest face behind or in front of the picked face.
        /// </summary>
        public bool borderCheck = true;
        /// <summary>
        /// Side faces merge with the neighbouring faces in their plane instead of being added
        /// beside them.
        /// </summary>
        public bool continuous = true;
    }
}
