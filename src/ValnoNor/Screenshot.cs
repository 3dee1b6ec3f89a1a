using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace ValnoNor
{
    /// <summary>
    /// Takes screen captures and tracks a rotating save slot per location.
    /// </summary>
    public class Screenshot : AbstractService
    {
        public const int TOTAL_SLOTS = 3;
        private Dictionary<LocationType, int> _slots;

        private byte[] _lastScreenshotData;

        public override void Setup()
        {
            _slots = new Dictionary<LocationType, int>();
            LoadSlots();
        }

        private void LoadSlots()
        {
            // Sets up a slot for every LocationType, so GetNextSlot never misses a key.
            string[] locations = Enum.GetNames(typeof(LocationType));
            for (int i = 0; i < locations.Length; i++)
            {
                LocationType location = (LocationType)Enum.Parse(typeof(LocationType), locations[i], true);
                LoadSlots(location);
            }
        }

        public void TakeScreenshot(bool showUI, bool saveToPersistentData)
        {
            if (showUI == true)
            {
                TakeReadPixelsScreenShot();
            }
            else
            {
                TakeRenderTextureScreenshot();
            }
        }

        private void TakeReadPixelsScreenShot()
        {
            StartCoroutine(TakeReadPixelsScreenShotCoroutine());
        }

        private IEnumerator TakeReadPixelsScreenShotCoroutine()
        {
            // Waits until rendering has finished so that ReadPixels captures the full frame,
            // including UI.
            yield return new WaitForEndOfFrame();

            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            string filename = ScreenShotName();
        }

        private void TakeRenderTextureScreenshot()
        {
            StartCoroutine(TakeRenderTextureScreenShotCoroutine());
        }

        private IEnumerator TakeRenderTextureScreenShotCoroutine()
        {
            // wait for the frame to finish
            yield return new WaitForEndOfFrame();
            // create a rendertext to push the camera render to
            RenderTexture rt = new RenderTexture(Screen.width/2, Screen.height/2, 24);
            // set the rendertarget to the camera (actually a framebuffer object)
            Camera.main.targetTexture = rt;
            // create a screenshowt texture to read render into buffer
            Texture2D screenShot = new Texture2D(Screen.width/2, Screen.height/2, TextureFormat.RGB24, false);
            // update the screen shot by swapping the active render texture (used for ui rendering)
            Camera.main.Render();
            // set the active texture to out rendertexture
            RenderTexture.active = rt;
            // Reads from RenderTexture.active, which must be set to rt before this line.
            screenShot.ReadPixels(new Rect(0, 0, Screen.width/2, Screen.height/2), 0, 0);
            // reset targettexture on camera
            Camera.main.targetTexture = null;
            // reset active render texture
            RenderTexture.active = null;
            // destroy the rendertexture
            Destroy(rt);
            // encode the screenshot as a png (returns byte string)
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);

            _lastScreenshotData = bytes;
        }

        public string ScreenShotName()
        {
            return string.Empty;
        }

        public void LoadScreenshot(LocationType location, int file, Action<Texture2D, int> callback)
        {
            Services.Save.GetScreenshot(location.ToString(), file, callback);
        }

        private int GetNextSlot(LocationType location)
        {
            int slot = _slots[location];
            slot++;
            // Slots run from 0 to TOTAL_SLOTS - 1: 2 becomes 3, which is not below 3, so it wraps
            // to 0.
            if (slot >= TOTAL_SLOTS)
            {
                slot = 0;
            }
            _slots[location] = slot;
            return slot;
        }

        private void LoadSlots(LocationType location)
        {
            // Starts from GetTotalScreenshots, which returns -1 when the folder is missing, so the
            // first slot used is 0.
            _slots[location] = Services.Save.GetTotalScreenshots(location.ToString());
        }
    }
}
