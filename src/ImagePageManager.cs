/*
 * Shows one of four image pages with its title when the OpenImagePage event fires with an index.
 * Tapping the image slides the title bar between local y 0 and 94.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ImagePageManager : MonoBehaviour
{
    private GameObject title;
    private Text imagename;
    private Image imagepage;
    public Sprite[] imagepages = new Sprite[4];
    private string[] imagenames = new string[4]{
        "示例公司介绍","经营规划","团队介绍","示例产品介绍"
    };
    private int y;


    void Awake()
    {
        // Added in Awake and removed in OnDestroy, so the event stops calling this manager once it
        // is destroyed.
        EventManager<int>.AddEvent(EventType.OpenImagePage, SetImageView);
        title = transform.FindChild("title/Title").gameObject;
        imagename = transform.FindChild("title/Title/Text").GetComponent<Text>();
        imagepage = transform.FindChild("Image").GetComponent<Image>();
        EventTriggerListener.Get(imagepage.gameObject).onClick = OnClickImage;
    }

    void OnDestroy()
    {
        EventManager<int>.RemoveEvent(EventType.OpenImagePage, SetImageView);
    }

    public void OnClickImage(GameObject go)
    {
        // Toggles the target: the first tap gives 94, the next gives 0.
        y = y == 0 ? 94 : 0;
        title.transform.DOLocalMove(new Vector3(0f,y,0f),0.3f);
    }

    public void SetImageView(int index)
    {
        // imagenames has four entries and is indexed without a check, so index must be 0 to 3.
        imagename.text = imagenames[index];
        imagepage.sprite = imagepages[index];
    }

    public void OnBack()
    {
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
    }
}
