/*
 * Holds the push-pull height and sets it from typed text, returning whether parsing succeeded.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class PushPullToolProperties : BaseToolProperties
    {
        public float height;

        public bool SetProperties(string str_)
        {
            float h = 0.0f;
            if (float.TryParse(str_, out h))
            {
                // Input is in thousandths, so "250" becomes height 0.25.
                height = h / 1000;
                return true;
            }
            // A failed parse still overwrites any earlier height with zero.
            height = 0f;
            return false;
        }
    }
}
