// Unity's part: the two scenes of the app, built by code with the names, tags, children and references the scripts look up.
using UnityEngine;
using Vuforia;
using static Start.Build;

namespace Start
{
    /// <summary>
    /// Holds the two scene builders and registers them with EngineHost by index.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Fills slot 0 with the permission scene and slot 1 with the AR scene; StartHost.Setup
        /// calls this method when Assets.Prefabs is empty.
        /// </summary>
        public static void Register()
        {
            EngineHost.Scenes[0] = Scene0;
            EngineHost.Scenes[1] = Scene1;
            EngineHost.SceneNames[0] = "Permission";
            EngineHost.SceneNames[1] = "AR";
        }

        // Scene 0: the permission request, then Application.LoadLevel(1).
        static void Scene0()
        {
            // A single root object carries both the plugin manager and the permission loader.
            Go("PluginManager", (Transform)null, typeof(PluginManager), typeof(LoadPermisson));
        }

        // Scene 1: the AR scene.
        static void Scene1()
        {
            GameObject arCamera = Go("ARCamera", (Transform)null, typeof(cn.sharesdk.unity3d.ShareSDK), typeof(VideoPlaybackController), typeof(CameraMode));
            GameObject cam = Go("Camera", arCamera, typeof(Camera));
            // The MainCamera tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            Go("Light", cam, typeof(Light));
            GameObject position = Go("Position", cam);
            GameObject dragCtrl = Go("DragCtrl", position, typeof(ModelInteraction));
            // DragCtrl sits 3 units in front of the camera along its local z.
            dragCtrl.transform.localPosition = new Vector3(0, 0, 3f);
            Go("Directional light", position, typeof(Light));
            Go("ShadowLight", cam, typeof(Light));
            Go("videoPosition", cam);
            Go("GifPostion", cam);

            GameObject cloud = Go("CloudRecognition", (Transform)null, typeof(CloudRecoBehaviour), typeof(SimpleCloudHandler));
            cloud.tag = "CloudReco";

            GameObject imageTarget = Go("ImageTarget", (Transform)null, typeof(ImageTargetBehaviour), typeof(TrackableEventHandler),
                typeof(LoadingData), typeof(ModelTempBehaviour), typeof(VideoPlayer));
            imageTarget.transform.localPosition = new Vector3(0, 0, 5f);
            // The depth mask starts off and is handed to LoadingData below.
            GameObject depthMask = Mesh("DepthMask", imageTarget).Off();
            depthMask.AddComponent<SetRenderQueue>();

            GameObject local = Go("LocalTarget", (Transform)null, typeof(TrackableBehaviour), typeof(LocalTrackableEventHandler));
            local.transform.localPosition = new Vector3(0, 0, 5f);
            Go("Light", local, typeof(Light)).GetComponent<Light>().enabled = false;
            GameObject ant = Mesh("ant", local, true);
            Anim(ant, Clip("Take 001", 2f, WrapMode.Loop));
            // The ant loops a 2-second clip; its touch handler gets two audio sources that do not
            // play on awake, holding clips of 1 s and 3 s, plus a 1.5 s motion clip.
            OnTouchEvent touch = ant.AddComponent<OnTouchEvent>();
            touch.motionSource = ant.AddComponent<AudioSource>();
            touch.fullSource = ant.AddComponent<AudioSource>();
            touch.motionSource.playOnAwake = touch.fullSource.playOnAwake = false;
            touch.motionSource.clip = new AudioClip { name = "ant_motion_sound", length = 1f };
            touch.fullSource.clip = new AudioClip { name = "ant_full_sound", length = 3f };
            touch.motionAnimationClip = Clip("ant_motion", 1.5f);
            // The ant starts unseen and untappable, because its renderer and collider are off.
            ant.GetComponent<Renderer>().enabled = false;
            ant.GetComponent<Collider>().enabled = false;

            Go("NetManager", (Transform)null, typeof(NetManager));
            Go("NetWorkCheck", (Transform)null, typeof(NetWorkCheck));
            GameObject sms = Go("SMSSDK", (Transform)null, typeof(cn.SMSSDK.Unity.SMSSDK), typeof(SMSSDKIns));
            sms.GetComponent<cn.SMSSDK.Unity.SMSSDK>().appKey = "sample-app-key";
            sms.GetComponent<cn.SMSSDK.Unity.SMSSDK>().appSerect = "sample-app-secret";

            // The UI is built after the scene objects because the wiring below needs both the
            // camera's children and the GIF image.
            UIManagerController ui = SceneUi.Build();

            LoadingData loading = imageTarget.GetComponent<LoadingData>();
            // Find with a plain name looks only among the camera's direct children, so it returns
            // the ShadowLight made above, not the Light.
            loading.ShadowLight = cam.transform.Find("ShadowLight").GetComponent<Light>();
            loading.DepthMask = depthMask;
            loading.RalnorixLogo = Tex("RalnorixLogo");
            // LoadingData's m_uniGifImage gets the UniGifImage on the UI's GIF RawImage.
            SetField(loading, "m_uniGifImage", ui.GifRawImage.GetComponent<UniGifImage>());
        }
    }
}
