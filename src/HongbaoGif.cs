/*
 * On start, places HongbaoGif at the horizontal centre of the screen, 120 pixels up, and puts the
 * timer text 120 pixels above it. Each frame, a click or a single new touch that raycasts onto the
 * gif shows the timer text for 2 s.
 */
using UnityEngine;

public class HongbaoGif : MonoBehaviour {

   void Start()
    {
        Vector3 point = Camera.main.WorldToScreenPoint(UIManagerController.GetInstance.HongbaoGif.transform.position);
        print(Screen.width);
        // Reuses the gif's screen depth (point.z), so ScreenToWorldPoint keeps it at the same
        // distance from the camera.
        Vector3 pos = new Vector3(Screen.width / 2, 120,point.z);
        UIManagerController.GetInstance.HongbaoTimerText.rectTransform.position = new Vector3(pos.x, pos.y + 120, pos.z);
        UIManagerController.GetInstance.HongbaoGif.transform.position =  Camera.main.ScreenToWorldPoint(pos);
    }

    void Update ()
    {
        if (Input.GetMouseButtonDown(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Taps are ignored while either share panel is open or the timer text is already
            // showing, so a tap cannot stack a second timer.
            if (UIManagerController.GetInstance.SharePreviewPanel.activeSelf || UIManagerController.GetInstance.ShareVideoPanel.activeSelf || UIManagerController.GetInstance.HongbaoTimerText.gameObject.activeSelf)
            {
                return;
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);  //射出射线  
            var hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                Transform clickoff = hit.transform;
                switch (clickoff.name)
                {
                    // The match is on the hit object's name, so the collider must sit on an object
                    // named HongbaoGif.
                    case "HongbaoGif":
                        UIManagerController.GetInstance.HongbaoTimerText.gameObject.SetActive(true);
                        Singleton<TimerMngr>.Instance.Create(() =>
                        {
                            UIManagerController.GetInstance.HongbaoTimerText.gameObject.SetActive(false);
                        }).Start(2f);
                        break;
                }
            }
        }
    }
}
