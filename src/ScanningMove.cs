/*
 * While enabled, loops this object linearly from local y 667 to -667 every 2 s, ignoring time
 * scale; disabling kills the tween.
 */
using UnityEngine;
using DG.Tweening;

public class ScanningMove : MonoBehaviour
{
    Tween tween = null;

    public void OnEnable()
    {
        transform.localPosition = new Vector3(0,667f,0);
        tween = transform.DOLocalMoveY(-667f,2f);
        tween.SetUpdate(true);
        tween.SetEase(Ease.Linear);
        tween.SetLoops(-1);
    }

    public void OnDisable()
    {
        tween.Kill();
    }
}
