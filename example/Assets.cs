// Unity's part: the prefabs and resources that Resources.Load/LoadAll and asset bundles hand out, as blank placeholders
// with the children, components and animation clips the scripts look up.
using System.Collections.Generic;
using UnityEngine;
using static Start.Build;

namespace Start
{
    /// <summary>
    /// Builds the placeholder prefabs, textures, audio clips and bundle models, and hands each to
    /// EngineHost under the name the scripts load it by.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// Every root made through Prefab ends up here. Build.Find's scene check skips these roots,
        /// so a path lookup never lands inside a prefab.
        /// </summary>
        public static readonly List<GameObject> Prefabs = new List<GameObject>();

        /// <summary>
        /// Go with no parent also puts the object in Build.Roots. Adding it to Prefabs as well is
        /// what keeps Build.Find from treating it as a scene object.
        /// </summary>
        static GameObject Prefab(string name)
        {
            GameObject go = Go(name, (Transform)null);
            Prefabs.Add(go);
            return go;
        }

        public static void Register()
        {
            // All registrations happen inside the scope EngineHost.BuildAssets returns, which is
            // disposed when Register leaves this block.
            using (EngineHost.BuildAssets())
            {
                // Each of the three names gets its own VideoTemplate root, so the three templates
                // share no objects.
                foreach (string name in new[] { "videoModel_button", "videoModel_button_vertical", "videoModel_withoutbutton" })
                {
                    EngineHost.RegisterResource(name, VideoTemplate(name));
                }
                GameObject obj = Prefab("ObjModelTemp");
                obj.AddComponent<MeshFilter>();
                // The OBJ template gets a mesh filter and a renderer with a Standard-shader
                // material, but no mesh.
                obj.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                obj.AddComponent<OBJ>();
                EngineHost.RegisterResource("ObjModelTemp", obj);

                GameObject hudie = Prefab("hudietem");
                // For i = 1..4, x = -150 + 100·(i-1), so pos1 to pos4 sit at x -150, -50, 50 and
                // 150, all at y 120. The meshes hudie01 to hudie04 get colliders so they can be
                // touched.
                for (int i = 1; i <= 4; i++)
                {
                    Mesh("hudie0" + i, hudie, true);
                    Go("pos" + i, hudie).transform.localPosition = new Vector3(-150 + 100 * (i - 1), 120, 0);
                }
                EngineHost.RegisterResource("hudietem", hudie);

                for (int i = 1; i <= 6; i++)
                {
                    // The keys are Texture/Bobing/1 to Texture/Bobing/6, and each texture is named
                    // after its digit alone.
                    EngineHost.RegisterResource("Texture/Bobing/" + i, Tex(i.ToString()));
                }
                foreach (string clip in new[] { "click_Btn", "camera-shutter", "WechaRadar", "button", "touch_CY", "mechanic_02", "Butterfly_EffectSound" })
                {
                    // Each clip is one second long and is keyed by its name under the Audio/
                    // prefix.
                    EngineHost.RegisterResource("Audio/" + clip, new AudioClip { name = clip, length = 1f });
                }

                // Model already supplies body, head/Cylinder001, an idle clip and a sound. Here
                // six more parts, 骰子1 to 骰子6, are added without colliders.
                GameObject bobing = Model("bobing");
                for (int i = 1; i <= 6; i++)
                {
                    Mesh("骰子" + i, bobing);
                }
                EngineHost.RegisterAssetBundle("bobing", bobing);
                EngineHost.RegisterAssetBundle("antmodel", Model("antmodel"));
                EngineHost.RegisterAssetBundle("onebank", Model("onebank"));

                GameObject zenrazo = Model("zenrazo");
                // Anim makes the first clip, onebank_start, the default clip. The float and fly
                // clips loop; the others play once.
                GameObject anim = Go("Zenrazo_anim", zenrazo);
                Anim(anim, Clip("onebank_start", 2f), Clip("chanyong_float_loop", 2f, WrapMode.Loop),
                    Clip("onebank_touch", 1.5f), Clip("butterfly_loopfly", 2f, WrapMode.Loop));
                // chanyong has a collider so a tap can reach it. The button child is an empty
                // object.
                Mesh("chanyong", anim, true);
                Go("button", anim);
                EngineHost.RegisterAssetBundle("zenrazo", zenrazo);

                // A red-envelope model: its first clip's length times the countdown.
                GameObject hongbao = Model("hongbao_redpack_1");
                // Model gives the single idle clip 3 s; this sets it to 5 s.
                hongbao.GetComponent<Animation>().clip.length = 5f;
                EngineHost.RegisterAssetBundle("hongbao_redpack_1", hongbao);
            }
        }

        // A video template: "video" with VideoPlaybackBehaviour, "link/others/button0".."button5" (shown when their picture
        // arrives), each with a child that has a renderer and a collider for ButtonLink_Instance's ray.
        static GameObject VideoTemplate(string name)
        {
            // The root carries ButtonLink_Instance. The video mesh has no collider; only the
            // button images get one.
            GameObject root = Prefab(name);
            root.AddComponent<ButtonLink_Instance>();
            GameObject video = Mesh("video", root);
            video.AddComponent<VideoPlaybackBehaviour>();
            // Nesting gives the path link/others under the template root.
            GameObject others = Go("others", Go("link", root));
            for (int i = 0; i < 6; i++)
            {
                GameObject button = Go("button" + i, others);
                // z = -0.5 + 0.2·i, so button0 sits at z -0.5 and button5 at z 0.5, all at x 0.5
                // and scaled 10.5.
                button.transform.localPosition = new Vector3(0.5f, 0, -0.5f + 0.2f * i);
                button.transform.localScale = new Vector3(10.5f, 10.5f, 10.5f);
                Mesh("Image", button, true);
                // Each button starts inactive and keeps its Image child with a box collider.
                button.SetActive(false);
            }
            return root;
        }

        // A bundle model: a body with a renderer, an animation and a sound, and head/Cylinder001 where the logo goes.
        static GameObject Model(string name)
        {
            // Prefab puts the root in Prefabs, so it stays outside Build.Find's scene lookup.
            GameObject root = Prefab(name);
            Mesh("body", root);
            Mesh("Cylinder001", Go("head", root));
            // The idle clip is the only clip, so Anim makes it the default.
            Anim(root, Clip(name + "_idle", 3f));
            AudioSource sound = root.AddComponent<AudioSource>();
            // A 3-second clip named after the model is attached but not played here.
            sound.clip = new AudioClip { name = name + "_sound", length = 3f };
            return root;
        }
    }
}
