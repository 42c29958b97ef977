using UnityEngine;

namespace GaldeRex.Resolution
{
    /// <summary>
    /// <para>Keeps the camera's picture at a fixed aspect ratio whatever the screen's, with black bars
    /// at the top and bottom (letterbox) or at the sides (pillarbox).</para>
    /// </summary>
    [RequireComponent(typeof(Camera)), AddComponentMenu("GaldeRex/Resolution/Camera Resolution")]
    public class CameraResolution : MonoBehaviour
    {
        [SerializeField, Header("Settings")] private Vector2 target_aspect = new Vector2(16f, 9f);

        private Camera cam;
        private Vector2Int last_resolution = new Vector2Int(-1, -1);

        private void Awake()
        {
            cam = GetComponent<Camera>();
        }

        private void Update()
        {
            var screen_resolution = new Vector2Int(Screen.width, Screen.height);
            if (screen_resolution != last_resolution)
            {
                forceUpdate(screen_resolution);
            }
        }

        /// <summary> Fits the camera to the given resolution now (the screen only takes a new resolution on the next frame). </summary>
        public void forceUpdate(Vector2Int _resolution)
        {
            last_resolution = _resolution;
            if (_resolution.x <= 0 || _resolution.y <= 0)
            {
                return;
            }

            float wanted = target_aspect.x / target_aspect.y;
            float current = (float)_resolution.x / _resolution.y;
            float scale_height = current / wanted;

            if (scale_height < 1f)
            {
                // screen narrower than wanted: bars at the top and bottom
                cam.rect = new Rect(0f, (1f - scale_height) / 2f, 1f, scale_height);
            }
            else
            {
                // screen wider than wanted: bars at the sides
                float scale_width = 1f / scale_height;
                cam.rect = new Rect((1f - scale_width) / 2f, 0f, scale_width, 1f);
            }
        }
    }
}
