// Stand-in for UILineRenderer (Unity UI extensions, not available here): as src/UIWindowResult.cs uses
// it, a Graphic that keeps the points of its line. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class UILineRenderer : MaskableGraphic
    {
        public List<Vector2> Points = new List<Vector2>();
    }
}
