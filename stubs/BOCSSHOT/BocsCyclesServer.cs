// Stand-in for the BOCS Cycles renderer plug-in (BOCSSHOT): not a renderer; a session counts samples and returns a blank picture.
using UnityEngine;

namespace BOCSSHOT
{
    public static class BocsCyclesServer
    {
        public static int _sample;
        public static int _samples;

        static bool running;
        static int width, height;
        static int lastFrame = -1;
        static Texture2D picture;

        public static void CyclesStart(bool interactive)
        {
            running = true;
            _sample = 0;
        }

        public static void CyclesSetDevice(string device) { }

        public static void CyclesSetRenderCamera(Camera camera, BocsCyclesCamera settings) { }

        public static void CyclesSetRenderSize(int w, int h)
        {
            width = w;
            height = h;
        }

        public static void CyclesSetRenderSamples(int samples) { _samples = samples; }

        public static void UpdateScene() { }

        public static void UpdateObject(GameObject go) { }

        public static void CyclesResetSession() { _sample = 0; }

        public static void CyclesShutdown()
        {
            running = false;
            _sample = 0;
        }

        // The picture so far: while a session runs, each frame that asks for it adds one sample, up to _samples.
        public static Texture2D CyclesGetRender()
        {
            if (running && _sample < _samples && Time.frameCount != lastFrame)
            {
                lastFrame = Time.frameCount;
                _sample++;
            }
            if (picture == null || picture.width != width || picture.height != height)
                picture = new Texture2D(Mathf.Max(1, width), Mathf.Max(1, height));
            return picture;
        }
    }
}
