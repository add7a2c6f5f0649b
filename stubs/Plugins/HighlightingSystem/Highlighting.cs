// Stand-in for HighlightingSystem's glow effect: the camera effect and the flashing object controller keep their settings; nothing is drawn.
using UnityEngine;

public class HighlightingEffect : MonoBehaviour
{
}

public class CompoundObjectController : MonoBehaviour
{
    public float flashingDelay;
    public float flashingFrequency = 2f;
    public Color flashingStartColor = new Color(0, 1, 1, 1);
    public Color flashingEndColor = new Color(0, 1, 1, 0);
}
