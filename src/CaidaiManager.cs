using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Requires an Image on the same object. Once its sprite is the one named "2119", it hides itself
/// and raises OpenWebLink. It then removes that event so it fires once.
/// </summary>
public class CaidaiManager : MonoBehaviour {
    private Image caidaiImage;
	// Use this for initialization
	void Start () {
        caidaiImage = transform.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
        if (caidaiImage.sprite.name == "2119")
        {
            gameObject.SetActive(false);
            EventManager<bool>.TriggerEvent(EventType.OpenWebLink, true);
            EventManager<bool>.RemoveEvent(EventType.OpenWebLink);
        }
	}
}
