/*
 * Wraps a tk2dCamera. Awake copies its zoom into the shared defaultZoom, and Start switches the
 * camera object off and on again. Update applies fixed zoom and orthographic-size pairs only when
 * UseZoom changes. Ratio is the screen height divided by the width, rounded to two places, and is
 * compared against the preset ratios.
 */
namespace ValnoNor.Cam
{
    using System;
    using UnityEngine;

    public class SB_GameCamera : MonoBehaviour
    {
        // Fields
        private tk2dCamera _camera;
        public static float defaultZoom = 1f;
        public bool UseZoom;
        private bool _lastUseZoom;
        /// <summary>
        /// The presets are height over width, rounded to two places: 3:2 gives 0.67, 4:3 gives 0.75
        /// and 16:9 gives 0.56.
        /// </summary>
        public static float RATIO_3x2 = ((float) Math.Round(2f / 3f, 2));
        public static float RATIO_4x3 = ((float) Math.Round(0.75, 2));
        public static float RATIO_16x9 = ((float) Math.Round(0.5625, 2));

        // Methods
        private void Awake()
        {
            this._camera = base.gameObject.GetComponent<tk2dCamera>();
            defaultZoom = this._camera.ZoomFactor;
        }

        private void Start()
        {
            this._camera.gameObject.SetActive(false);
            this._camera.gameObject.SetActive(true);
        }

        private void Update()
        {
            if (this.UseZoom != this._lastUseZoom)
            {
                // Turning zoom off always sets zoom 0.84 and size 191. Turning it on sets 0.8 and
                // 200 only when Ratio is at most 0.56. So a 1920x1080 screen (0.56) changes, while
                // a 1024x768 screen (0.75) keeps its values.
                if (!this.UseZoom)
                {
                    this._camera.ZoomFactor = 0.84f;
                    this._camera.ScreenCamera.orthographicSize = 191f;
                }
                else if (Ratio <= RATIO_16x9)
                {
                    this._camera.ZoomFactor = 0.8f;
                    this._camera.ScreenCamera.orthographicSize = 200f;
                }
            }
            this._lastUseZoom = this.UseZoom;
        }

        // Properties
        public static float Ratio
        {
            get
            {
                float ratio = (float) Screen.height / (float) Screen.width;
                return (float) Math.Round(ratio, 2);
            }
        }
    }
}
