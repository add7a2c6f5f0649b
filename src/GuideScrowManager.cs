/*
 * On each enable, left padding grows by 15 for each 0.01 of aspect ratio above 0.56.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideScrowManager : MonoBehaviour {

    public HorizontalLayoutGroup horizontalLayoutGroup;

	void OnEnable () {

        horizontalLayoutGroup.padding.left = (int)(((float)Screen.width / Screen.height - 0.56) / 0.01) * 15;
	}
}
