// Stand-in for UnityEngine.Canvas, UnityEngine.UI (Graphic, Text, Image) and UnityEngine.EventSystems base classes (the engine is
// not here): nothing is drawn; Text measures its preferred height from its lines (Arial-like line height 1.15 x font
// size, glyphs ~0.5 x font size wide, wrapped at the rect's width).
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class BaseInputModule : UIBehaviour
    {
        // Called by an EventSystem once per frame; there is none here, so modules drive themselves.
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public float lineSpacing = 1f;

        public float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(text)) return 0f;
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f, glyph = fontSize * 0.5f;
                int lines = 0;
                foreach (string line in text.Split('\n'))
                    lines += width > 0f && line.Length * glyph > width ? (int)Math.Ceiling(line.Length * glyph / width) : 1;
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
