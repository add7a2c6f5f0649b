// The start's commands: what the user, the device and the camera deliver, and views of the scene's state.
// Commands that deliver input run one frame after it (tap and back run theirs through the engine).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using cn.sharesdk.unity3d;
using NativeAlert;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Start
{
    public static partial class StartHost
    {
        /// <summary>
        /// Every command's output goes through EngineHost.Log.
        /// </summary>
        static void Log(string line) { EngineHost.Log(line); }

        /// <summary>
        /// Throws a CommandException when fewer than n arguments are given. The message is "usage:
        /// " followed by the given text.
        /// </summary>
        static void Need(string[] a, int n, string usage)
        {
            if (a.Length < n)
            {
                throw new CommandException("usage: " + usage);
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "1.5" works on any device locale, while "1,5"
        /// throws a CommandException.
        /// </summary>
        static float Num(string s)
        {
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            {
                throw new CommandException("not a number: " + s);
            }
            return f;
        }

        /// <summary>
        /// Build.Find also reaches inactive objects below the start's scene roots. A null result
        /// becomes a CommandException naming the path.
        /// </summary>
        public static GameObject Obj(string path)
        {
            return Build.Find(path) ?? throw new CommandException("no object " + path);
        }

        /// <summary>
        /// Lists commands sorted by name. A usage starting with ":" is joined without a space,
        /// giving "help: lists the commands", while others read "press &lt;objectPath&gt; …".
        /// </summary>
        [Command("help", ": lists the commands")]
        static void Help(string[] a)
        {
            foreach (var c in Commands.Values.OrderBy(c => c.Info.Name))
            {
                Log("  " + c.Info.Name + (c.Info.Usage.StartsWith(":") ? "" : " ") + c.Info.Usage);
            }
        }

        /// <summary>
        /// With a path alone, it clicks the Button only when the object is active in the hierarchy
        /// and interactable. Otherwise it throws before anything runs. Either way, one frame
        /// follows.
        /// </summary>
        [Command("press", "<objectPath> [method [arg]]: the Button's onClick, or a public method of a component on the object")]
        static void Press(string[] a)
        {
            Need(a, 1, "press <objectPath> [method [arg]]");
            GameObject go = Obj(a[0]);
            if (a.Length == 1)
            {
                Button b = go.GetComponent<Button>() ?? throw new CommandException("no Button on " + a[0]);
                if (!go.activeInHierarchy || !b.interactable)
                {
                    throw new CommandException(a[0] + " is not active or not interactable");
                }
                b.onClick.Invoke();
            }
            else
            {
                // Every argument after the method name is joined back with spaces, so a single
                // argument may contain spaces.
                Call(go, a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null);
            }
            EngineHost.Frame();
        }

        /// <summary>
        /// Searches the object's components in order and invokes the first public instance method
        /// with this name and 0 or 1 parameters. A one-argument call passes the argument converted
        /// to that parameter's type.
        /// </summary>
        static void Call(GameObject go, string method, string arg)
        {
            int count = arg == null ? 0 : 1;
            foreach (Component c in go.GetComponents<Component>())
            {
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
                if (m != null)
                {
                    object[] args = count == 0 ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
                    m.Invoke(c, args);
                    return;
                }
            }
            // Reached only when no component has a matching method, e.g. "no public Show(arg) on
            // Panel".
            throw new CommandException("no public " + method + "(" + (count == 0 ? "" : "arg") + ") on " + go.name);
        }

        /// <summary>
        /// Enums parse case-insensitively and strings pass unchanged. Anything else goes through
        /// ChangeType with the invariant culture, e.g. "2.5" to float. Input that does not parse
        /// throws the parser's own exception, not a CommandException.
        /// </summary>
        static object Convert(string s, Type t)
        {
            if (t.IsEnum)
            {
                return Enum.Parse(t, s, true);
            }
            return t == typeof(string) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        [Command("tap", "<objectPath>: a touch on the object (its collider gets the ray and OnMouseDown)")]
        static void Tap(string[] a)
        {
            Need(a, 1, "tap <objectPath>");
            GameObject go = Obj(a[0]);
            // A missing collider is only reported; the tap is still delivered.
            if (go.GetComponent<Collider>() == null)
            {
                Log("(" + a[0] + " has no collider)");
            }
            EngineHost.Tap(go);
        }

        [Command("frames", "N: lets N frames pass (0.02 s each)")]
        static void Frames(string[] a)
        {
            Need(a, 1, "frames N");
            // Num's value is truncated by the cast, so "2.9" runs 2 frames.
            EngineHost.Frames((int)Num(a[0]));
        }

        [Command("wait", "S: lets S seconds of game time pass")]
        static void Wait(string[] a)
        {
            Need(a, 1, "wait S");
            EngineHost.Seconds(Num(a[0]));
        }

        [Command("net", "none|mobile|wifi: the network the device reaches")]
        static void Net(string[] a)
        {
            Need(a, 1, "net none|mobile|wifi");
            // Anything other than "none" or "mobile", including a misspelling, counts as a
            // local-area network.
            EngineHost.Reachability = a[0] == "none" ? NetworkReachability.NotReachable
                : a[0] == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        [Command("permission", "success|<other>: the user's answer to the permission request (pending, else the next)")]
        static void Permission(string[] a)
        {
            Need(a, 1, "permission success|<other>");
            // A pending request is answered now and one frame runs. Otherwise the answer is stored
            // for the next request.
            if (EngineHost.PendingPermission != null)
            {
                EngineHost.AnswerPermission(a[0]);
                EngineHost.Frame();
            }
            else
            {
                EngineHost.PermissionAnswer = a[0];
            }
        }

        [Command("see", "<metadata-file-or-json> [size]: the camera sees a cloud target (file in the content folder, or inline JSON)")]
        static void See(string[] a)
        {
            Need(a, 1, "see <metadata-file-or-json> [size]");
            float size = 1f;
            // A trailing number is taken as the size and removed. For example, "see target.json 2"
            // gives size 2 and text "target.json".
            if (a.Length > 1 && float.TryParse(a[a.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
            {
                size = s;
                a = a.Take(a.Length - 1).ToArray();
            }
            string text = string.Join(" ", a);
            // Text not starting with "{" is a file name, looked up in ContentDir first and then as
            // the path given.
            if (!text.StartsWith("{"))
            {
                string file = Path.Combine(ContentDir, text);
                text = File.ReadAllText(File.Exists(file) ? file : text);
            }
            VuforiaHost.SeeCloudTarget(text, size);
            EngineHost.Frame();
        }

        [Command("lose", ": the cloud target leaves the camera's view")]
        static void Lose(string[] a) { VuforiaHost.LoseCloudTarget(); EngineHost.Frame(); }

        [Command("find", ": the camera finds the cloud target again")]
        static void FindAgain(string[] a) { VuforiaHost.FindCloudTargetAgain(); EngineHost.Frame(); }

        [Command("localsee", "<name>: the camera sees the local picture target of that object")]
        static void LocalSee(string[] a) { Need(a, 1, "localsee <name>"); VuforiaHost.SeeLocalTarget(a[0]); EngineHost.Frame(); }

        [Command("locallose", "<name>: the local picture target leaves the view")]
        static void LocalLose(string[] a) { Need(a, 1, "locallose <name>"); VuforiaHost.LoseLocalTarget(a[0]); EngineHost.Frame(); }

        [Command("alert", "<label>|cancel: presses the native dialog's button, or dismisses it")]
        static void PressAlert(string[] a)
        {
            Need(a, 1, "alert <label>|cancel");
            // Arguments are rejoined so labels with spaces match. On failure, the message lists
            // the shown dialog's buttons.
            string label = string.Join(" ", a);
            bool done = label == "cancel" ? AlertHost.Cancel() : AlertHost.Press(label);
            if (!done)
            {
                NativeAlert.Alert shown = AlertHost.Current;
                throw new CommandException(shown == null ? "no dialog is shown" : "the dialog has [" + string.Join("] [", shown.Buttons) + "]");
            }
            EngineHost.Frame();
        }

        [Command("type", "<objectPath> <text>: types into the InputField")]
        static void TypeText(string[] a)
        {
            Need(a, 1, "type <objectPath> <text>");
            InputField field = Obj(a[0]).GetComponent<InputField>() ?? throw new CommandException("no InputField on " + a[0]);
            // Need allows a bare path, which sets the text to empty. No frame runs after typing.
            field.text = string.Join(" ", a.Skip(1));
        }

        [Command("webtype", "<text>: types into the form of the web page on top")]
        static void WebType(string[] a)
        {
            if (!UniWebViewHost.TypeIntoPage(string.Join(" ", a)))
            {
                throw new CommandException("no web page is shown");
            }
        }

        /// <summary>
        /// Every gesture command targets this fixed path under ARCamera.
        /// </summary>
        static GameObject DragCtrl() { return Obj("ARCamera/Camera/Position/DragCtrl"); }

        [Command("drag", "dx dy: a one-finger drag (pixels) on the model's drag controller")]
        static void Drag(string[] a) { Need(a, 2, "drag dx dy"); FingerGesturesHost.Drag(DragCtrl(), Num(a[0]), Num(a[1])); EngineHost.Frame(); }

        [Command("drag2", "dx dy: a two-finger drag (pixels) on the drag controller")]
        static void Drag2(string[] a) { Need(a, 2, "drag2 dx dy"); FingerGesturesHost.TwoFingerDrag(DragCtrl(), Num(a[0]), Num(a[1])); EngineHost.Frame(); }

        [Command("pinch", "d: a pinch (pixels, + apart, - together) on the drag controller")]
        static void Pinch(string[] a) { Need(a, 1, "pinch d"); FingerGesturesHost.Pinch(DragCtrl(), Num(a[0])); EngineHost.Frame(); }

        /// <summary>
        /// Only the key is posted; no frame is run here.
        /// </summary>
        [Command("back", ": the Back key")]
        static void Back(string[] a) { EngineHost.KeyDown(KeyCode.Escape); }

        [Command("share", "success|fail|cancel: what the share sheet answers next")]
        static void Share(string[] a)
        {
            Need(a, 1, "share success|fail|cancel");
            // Parses the ResponseState name case-insensitively, so "success" and "Success" both
            // work. An unknown name throws Enum.Parse's exception.
            ShareSDKHost.NextState = (ResponseState)Enum.Parse(typeof(ResponseState), a[0], true);
        }

        [Command("signin", "openid city nickname unionid: the WeChat account signed in on the device")]
        static void SignIn(string[] a) { Need(a, 4, "signin openid city nickname unionid"); ShareSDKHost.SignIn(a[0], a[1], a[2], a[3]); }

        [Command("signout", ": no WeChat account on the device")]
        static void SignOut(string[] a) { ShareSDKHost.SignOut(); }

        static string Short(Transform t)
        {
            string p = Build.PathOf(t);
            // Drops a leading "UI/" so reported paths are shorter.
            return p.StartsWith("UI/") ? p.Substring(3) : p;
        }

        [Command("state", ": the active routed panels, other shown panels, active buttons, texts, web pages and dialog")]
        static void State(string[] a)
        {
            // Application.loadedLevel is the index of the loaded scene.
            var sb = new StringBuilder("scene " + Application.loadedLevel);
            UIManagerController ui = UIManagerController.GetInstance;
            if (ui != null)
            {
                var routed = new[] { ui.GuidePagePanel, ui.ScanningPanel, ui.SharePreviewPanel, ui.ShareVideoPanel, ui.FAQPanel,
                    ui.AboutRalnorixPanel, ui.NewFunctionPanel, ui.ImagePagePanel };
                // Routed panels are reported by activeSelf. Shown lists every other object whose
                // Canvas FindObjectsOfType returns, which covers active ones only.
                sb.Append("\n  panels: ").Append(string.Join(", ", routed.Where(p => p.activeSelf).Select(p => p.name)));
                var shown = UnityEngine.Object.FindObjectsOfType<Canvas>().Select(c => c.gameObject).Where(g => !routed.Contains(g));
                sb.Append("\n  shown: ").Append(string.Join(", ", shown.Select(g => Short(g.transform))));
            }
            sb.Append("\n  buttons: ").Append(string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => Short(b.transform))));
            // Only active objects are found, and empty texts and inputs are left out.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text.Length > 0))
            {
                sb.Append("\n  text ").Append(Short(t.transform)).Append(": ").Append(t.text);
            }
            foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>().Where(f => f.text.Length > 0))
            {
                sb.Append("\n  input ").Append(Short(f.transform)).Append(": ").Append(f.text);
            }
            foreach (UniWebView v in UniWebViewHost.Shown)
            {
                sb.Append("\n  web page: ").Append(v.url);
            }
            if (AlertHost.Current != null)
            {
                sb.Append("\n  dialog: ").Append(AlertHost.Current.Title).Append(": ").Append(AlertHost.Current.Message)
                    .Append(" [").Append(string.Join("] [", AlertHost.Current.Buttons)).Append("]");
            }
            Log(sb.ToString());
        }

        [Command("show", "<objectPath>: the object's active state, components and the texts under it")]
        static void Show(string[] a)
        {
            Need(a, 1, "show <objectPath>");
            // The arguments are rejoined, so object names containing spaces can be given.
            GameObject go = Obj(string.Join(" ", a));
            var sb = new StringBuilder(Build.PathOf(go.transform) + (go.activeSelf ? " active" : " inactive"));
            if (go.activeSelf && !go.activeInHierarchy)
            {
                sb.Append(" (a parent is inactive)");
            }
            if (go.tag != "Untagged")
            {
                sb.Append(" tag ").Append(go.tag);
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                sb.Append("\n  ").Append(c.GetType().Name).Append(Describe(c));
            }
            foreach (Transform child in go.transform)
            {
                sb.Append("\n  child ").Append(child.name).Append(child.gameObject.activeSelf ? "" : " (inactive)");
            }
            foreach (Text t in go.GetComponentsInChildren<Text>(true).Where(t => t.text.Length > 0 && t.gameObject != go))
            {
                // Text paths are made relative by cutting the object's own path plus the "/" after
                // it.
                sb.Append("\n  text ").Append(Build.PathOf(t.transform).Substring(Build.PathOf(go.transform).Length + 1)).Append(": ").Append(t.text);
            }
            Log(sb.ToString());
        }

        /// <summary>
        /// RectTransform must come before Transform because it derives from Transform. Renderer and
        /// Collider are not Behaviours, so they report their own enabled flag. An unnamed sprite is
        /// described by size, e.g. "made of a 4x4 texture".
        /// </summary>
        static string Describe(Component c)
        {
            string s = c is Behaviour b && !b.enabled ? " (disabled)" : "";
            switch (c)
            {
                case RectTransform rt: return s + " anchoredPosition " + rt.anchoredPosition + " sizeDelta " + rt.sizeDelta;
                case Transform t: return s + " position " + t.localPosition + " euler " + t.localEulerAngles + " scale " + t.localScale;
                case Text t: return s + ": " + t.text;
                case Image i: return s + " sprite " + (i.sprite == null ? "none" : i.sprite.name != "" ? i.sprite.name : "made of a " + i.sprite.texture.width + "x" + i.sprite.texture.height + " texture") + (i.fillAmount < 1 ? " fill " + i.fillAmount : "");
                case InputField f: return s + ": " + f.text;
                case Button btn: return s + (btn.interactable ? "" : " (not interactable)");
                case Renderer r: return (r.enabled ? "" : " (disabled)") + (r.sharedMaterial != null && r.sharedMaterial.mainTexture != null ? " texture " + r.sharedMaterial.mainTexture.name : "");
                case Collider col: return col.enabled ? "" : " (disabled)";
                case Light l: return s + " shadows " + l.shadows;
                default: return s;
            }
        }

        [Command("log", ": the backend's log of this run (every request with headers and body)")]
        static void BackendLogCommand(string[] a) { Log(BackendLog()); }

        /// <summary>
        /// Setting Stopped ends the run.
        /// </summary>
        [Command("quit", ": ends the run")]
        static void Quit(string[] a) { Stopped = true; }
    }
}
