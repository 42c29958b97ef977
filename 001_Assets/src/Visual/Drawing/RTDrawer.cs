/*
 * Keeps a CPU-side Color32 buffer that mirrors a Texture2D shown in a RawImage. Stamp methods
 * write shapes from RTDrawingHelper into the buffer, keeping only positions inside the texture
 * bounds, and then upload the whole buffer. Start must run before any stamp, because it creates
 * the texture and fills the buffer through clearPixels.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Visual.Drawing
{
    public class RTDrawer : MonoBehaviour
    {
        [Header("References"), SerializeField] private RenderTexture render_texture;
        [SerializeField] private RawImage raw_image;
        private Texture2D texture;
        private Color32[] colour_buffer;

        private void Start()
        {
            texture = new Texture2D(render_texture.width, render_texture.height);
            raw_image.texture = texture;
            clearPixels();
        }

        /// <summary>
        /// Sets every pixel to fully transparent, copies the result into the render texture with
        /// Blit, and takes a fresh snapshot as the colour buffer, discarding all previous strokes.
        /// </summary>
        public void clearPixels()
        {
            RenderTexture.active = render_texture;

            for (int i = 0; i < render_texture.width; i++)
            {
                for (int j = 0; j < render_texture.height; j++)
                {
                    texture.SetPixel(i, j, new Color(0, 0, 0, 0));
                }
            }

            texture.Apply();
            Graphics.Blit(texture, render_texture);
            colour_buffer = texture.GetPixels32();
            RenderTexture.active = null;
        }

        public void stampLineBrush(Vector2Int _pos1, Vector2Int _pos2, int _radius, Color32 _colour)
        {
            // Positions on row or column 0 are filtered out along with those beyond the texture
            // size, so updatePix32 never receives an index past the buffer.
            RTDrawingHelper.makeLine(_pos1, _pos2, _radius)
                           .Where(_e => (_e.x > 0 && _e.x < render_texture.width) && (_e.y > 0 && _e.y < render_texture.height))
                           .ToList()
                           .ForEach(_e => updatePix32(_e.x, _e.y, _colour));

            // Every stamp uploads the entire buffer, so the cost grows with texture size rather
            // than with stamp size.
            updateTexture();
        }

        public void stampCircleBrush(int _radius, Vector2Int _ori_xy, Color32 _colour)
        {
            RTDrawingHelper.makeCircle(_ori_xy, _radius)
                           .Where(_e => (_e.x > 0 && _e.x < render_texture.width) && (_e.y > 0 && _e.y < render_texture.height))
                           .ToList()
                           .ForEach(_e => updatePix32(_e.x, _e.y, _colour));

            updateTexture();
        }

        public void stampCircleBrush(int _radius, int _ori_x, int _ori_y, Color32 _col)
        {
            stampCircleBrush(_radius, new Vector2Int(_ori_x, _ori_y), _col);
        }

        public void updateTexture()
        {
            texture.SetPixels32(colour_buffer);
            texture.Apply();
        }

        /// <summary>
        /// The buffer is row-major: with a width of 100, pixel (3, 2) maps to index 203. Nothing is
        /// shown until updateTexture runs.
        /// </summary>
        public void updatePix32(int _x, int _y, Color32 _col)
        {
            colour_buffer[_y * render_texture.width + _x] = _col;
        }
    }
}
