/*
 * Spreads the characters of a UI Text apart by shifting each character's quad to the right by its
 * index times _textSpacing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1;

    public TextSpacing() { }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }
        List<UIVertex> _vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(_vertexList);

        int _count = vh.currentIndexCount;
        // The vertex stream holds six vertices per quad. Starting at 6 leaves the first character
        // in place, and character k moves k × _textSpacing, so with a spacing of 2 the third
        // character (i = 12 to 17) moves 4 units.
        for (int i = 6; i < _count; i++)
        {
            UIVertex _uiVertex = _vertexList[i];
            _uiVertex.position += new Vector3(_textSpacing * (i / 6), 0, 0);
            _vertexList[i] = _uiVertex;

            // Stream slots 0–2 and 4 map to the quad's four shared vertices; slots 3 and 5 repeat
            // vertices 2 and 0.
            if (i % 6 <= 2)
            {
                vh.SetUIVertex(_uiVertex, (i / 6) * 4 + i % 6);
            }

            if (i % 6 == 4)
            {
                vh.SetUIVertex(_uiVertex, (i / 6) * 4 + i % 6 - 1);
            }
        }
    }
}
