// The start's typed commands: what the player and Unity's physics and NGUI's camera would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia.Start
{
    /// <summary>
    /// Runner runs one text command per Execute call and writes the echo, any result and any error
    /// to the same writer. The only state it carries from one command to the next is the list of
    /// touching pairs.
    /// </summary>
    public class Runner
    {
        /// <summary>
        /// Receives every echoed command, every error, each scene-load notice and the output of
        /// show and tree, so one writer holds the full transcript.
        /// </summary>
        private readonly TextWriter _Output;
        /// <summary>
        /// Pairs made touching by collide or trigger. Each pair is stored once, in the order given,
        /// but messages always go both ways. Colliding the same pair twice adds two entries, so
        /// Stay is then sent twice per step; separate removes every matching entry.
        /// </summary>
        private readonly List<(GameObject a, GameObject b, bool trigger)> _Contacts = new List<(GameObject, GameObject, bool)>();

        public Runner(TextWriter output)
        {
            _Output = output;
            // Any scene load prints "[scene] name", including loads the game starts itself, so the
            // transcript shows scene changes a command caused indirectly.
            SceneManager.sceneLoaded += (scene, mode) => _Output.WriteLine("[scene] " + scene.name);
            // Hooks SendStays to the physics step, so each recorded contact gets a Stay message on
            // every step until it is separated or one side is destroyed.
            Engine.PhysicsStep += SendStays;
        }

        /// <summary>Runs one command line; false on quit.</summary>
        public bool Execute(string line)
        {
            // Trimming comes first, so a blank or whitespace-only line returns without even being
            // echoed.
            line = line.Trim();
            if (line.Length == 0)
            {
                return true;
            }
            // The echo is written before the "#" check, so comment lines also appear in the
            // transcript.
            _Output.WriteLine("> " + line);
            if (line.StartsWith("#"))
            {
                return true;
            }
            // Only the first space splits. For example, "type Menus/Field hello world" gives the
            // command "type" and rest "Menus/Field hello world". Command names are matched
            // case-sensitively.
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        // Quit is the only command that returns false. Everything else, even an
                        // unknown or failed command, returns true so the caller keeps reading.
                        return false;
                    case "load":
                        // Offline, LoginMenuController lets no player past an expired copy.
                        if (!IOController.Online && IOController.Player == null && DateTime.Now > Convert.ToDateTime(LoginMenuController.EXPIRATIONDATE))
                        {
                            throw new InvalidOperationException("offline with no player logged in, and this copy of BrilaRia has expired");
                        }
                        // Like every command that changes the scene or its input, load ends with a
                        // single Engine.Step.
                        SceneManager.LoadScene(rest);
                        Engine.Step();
                        break;
                    case "wait":
                        // The argument is seconds, parsed with a period as the decimal point, as
                        // in "wait 2.5".
                        Engine.Run(Number(rest));
                        break;
                    case "click":
                        Pointer(rest, go => UICamera.Click(go));
                        break;
                    case "hover":
                        Pointer(rest, go => UICamera.Hover(go, true));
                        break;
                    case "unhover":
                        Pointer(rest, go => UICamera.Hover(go, false));
                        break;
                    case "press":
                        Pointer(rest, go => UICamera.Press(go, true));
                        break;
                    case "release":
                        Pointer(rest, go => UICamera.Press(go, false));
                        break;
                    case "drag":
                        (string item, string onto) = Two(rest);
                        UICamera.Drag(Find(item), Find(onto));
                        Engine.Step();
                        break;
                    case "slide":
                        (string bar, string value) = Last(rest);
                        Find(bar).GetComponent<UIProgressBar>().value = Number(value);
                        Engine.Step();
                        break;
                    case "type":
                        (string field, string text) = Two(rest);
                        Find(field).GetComponent<UIInput>().value = text;
                        Engine.Step();
                        break;
                    case "key":
                        Key(rest);
                        break;
                    case "button":
                        // The name is held in GUILayout.pressed for exactly one Engine.Step and
                        // then cleared, so the button reads as pressed for that step only.
                        GUILayout.pressed = rest;
                        Engine.Step();
                        GUILayout.pressed = null;
                        break;
                    case "point":
                        // The object's world position is projected through Camera.main to screen
                        // coordinates, and the pointer is placed there.
                        Input.SetMousePosition(Camera.main.WorldToScreenPoint(Find(rest).transform.position));
                        Engine.Step();
                        break;
                    case "mouse":
                        (string x, string y) = Two(rest);
                        // Raw screen coordinates, with z fixed at 0.
                        Input.SetMousePosition(new Vector3(Number(x), Number(y), 0f));
                        Engine.Step();
                        break;
                    case "collide":
                    case "trigger":
                        // Both commands share Touch; only the trigger flag tells them apart.
                        Touch(rest, words[0] == "trigger");
                        break;
                    case "separate":
                        Separate(rest);
                        break;
                    case "show":
                        Show(Find(rest));
                        break;
                    case "tree":
                        // With no argument, every root of every loaded scene is printed.
                        foreach (GameObject root in rest.Length > 0 ? new[] { Find(rest) } : Roots())
                        {
                            Tree(root.transform, 0);
                        }
                        break;
                    default:
                        _Output.WriteLine("Unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is NullReferenceException || e is FormatException || e is InvalidOperationException)
            {
                _Output.WriteLine("Cannot " + line + ": " + e.Message);
            }
            return true;
        }

        /// <summary>
        /// An object by its path, inactive ones too: the first name is a root of a loaded scene. An
        /// empty name (a trailing "/") is a child whose name is empty; NAME[N] is the N-th child named NAME.
        /// </summary>
        public static GameObject Find(string path)
        {
            // A path ending in "/" skips GameObject.Find because its last name is empty. When
            // GameObject.Find gives nothing, the loop below walks the scene roots by hand.
            GameObject found = path.EndsWith("/") ? null : GameObject.Find(path);
            if (found != null)
            {
                return found;
            }
            // Leading slashes are dropped. For example, "/UI/Menus" becomes ["UI","Menus"] and
            // "A/B/" becomes ["A","B",""], whose last part matches a child with an empty name.
            string[] parts = path.TrimStart('/').Split('/');
            // Roots are tried in scene order, and the first one whose whole path resolves wins. If
            // two roots share a name and the first lacks the rest of the path, the second is still
            // tried.
            foreach (GameObject root in Roots())
            {
                Transform t = root.name == parts[0] ? root.transform : null;
                for (int i = 1; t != null && i < parts.Length; i++)
                {
                    // t turns null at the first missing name, which ends the walk for this root.
                    t = Child(t, parts[i]);
                }
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            // Execute reports this exception as a failed command, and Exists turns it into false.
            throw new ArgumentException("no object at " + path);
        }

        private static Transform Child(Transform parent, string name)
        {
            // The greedy (.*) takes everything before the last bracket. For example, "Item[2]"
            // gives name "Item" and N 2, while "A[1][3]" gives name "A[1]" and N 3.
            Match nth = Regex.Match(name, @"^(.*)\[(\d+)\]$");
            // N counts from 1, so Item[1] is the first child named Item. N of 0 gives a skip of
            // -1, which never counts down to 0, so nothing matches and the result is null.
            int skip = nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0;
            name = nth.Success ? nth.Groups[1].Value : name;
            for (int i = 0; i < parent.childCount; i++)
            {
                // skip is decremented only when the name matches, because && short-circuits. With
                // children A, B, A and the name "A[2]": the first A takes skip from 1 to 0 without
                // a match, B is passed over, and the second A matches.
                if (parent.GetChild(i).name == name && skip-- == 0)
                {
                    return parent.GetChild(i);
                }
            }
            return null;
        }

        /// <summary>
        /// Roots of every loaded scene, in SceneManager's index order, including additively loaded
        /// scenes. They are produced lazily, so Find stops as soon as one resolves.
        /// </summary>
        private static IEnumerable<GameObject> Roots()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    yield return root;
                }
            }
        }

        private void Pointer(string path, Action<GameObject> send)
        {
            // The event is delivered before the frame is stepped, so its handlers have run by the
            // time the next command executes.
            send(Find(path));
            Engine.Step();
        }

        private static float Number(string text)
        {
            // InvariantCulture makes the period the decimal point whatever the machine's locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>A path and the rest: the path is the longest prefix naming an object.</summary>
        private static (string, string) Two(string text)
        {
            // Prefixes ending just before a space are tried from shortest to longest, and the
            // first that resolves is returned. For example, "Menus/Input Field hi" first tries
            // "Menus/Input" and only then "Menus/Input Field", giving "hi" as the rest. Each try
            // runs a full Find.
            int space = text.IndexOf(' ');
            while (space > 0)
            {
                string head = text.Substring(0, space);
                if (Exists(head))
                {
                    return (head, text.Substring(space + 1));
                }
                space = text.IndexOf(' ', space + 1);
            }
            // If no prefix names an object, the text splits at its first space, so the later Find
            // fails on the first word and reports that path.
            space = text.IndexOf(' ');
            return space < 0 ? (text, string.Empty) : (text.Substring(0, space), text.Substring(space + 1));
        }

        /// <summary>A path (which may hold spaces) and the last word.</summary>
        private static (string, string) Last(string text)
        {
            // Without a space, LastIndexOf gives -1 and Substring throws, which Execute catches as
            // an ArgumentException.
            int space = text.LastIndexOf(' ');
            return (text.Substring(0, space), text.Substring(space + 1));
        }

        private static bool Exists(string path)
        {
            // Only Find's ArgumentException becomes false; any other exception passes through.
            try
            {
                return Find(path) != null;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>NAME (one or more words), then an axis's signed value (e.g. -1; default +1), then the seconds.</summary>
        private void Key(string text)
        {
            // The name is lazy and may hold spaces. A value must start with + or -, and seconds
            // are unsigned. For example, "Horizontal -1 0.5" gives Horizontal, -1 and 0.5; "Jump
            // 1" gives Jump held for 1 second with the default value; "Mouse X +0.3" gives the
            // name "Mouse X".
            Match parts = Regex.Match(text, @"^(.+?)(?: ([+-][\d.]+))?(?: ([\d.]+))?$");
            float value = parts.Groups[2].Success ? Number(parts.Groups[2].Value) : 1f;
            float seconds = parts.Groups[3].Success ? Number(parts.Groups[3].Value) : 0f;
            string name = parts.Groups[1].Value;
            bool isKey = Enum.TryParse(name, out KeyCode key);
            // The input goes down for one step, is held for the remaining time, then is released
            // for one step. With a FrameTime of 0.02 and 0.5 seconds, it runs 0.48 more seconds.
            // With no seconds given, or seconds at or below FrameTime, it is held for just the one
            // step.
            Set(name, key, isKey, true, value);
            Engine.Step();
            if (seconds > Engine.FrameTime)
            {
                Engine.Run(seconds - Engine.FrameTime);
            }
            Set(name, key, isKey, false, value);
            Engine.Step();
        }

        private static void Set(string name, KeyCode key, bool isKey, bool down, float value)
        {
            // A KeyCode name is tried first. Horizontal, Vertical and names starting with "Mouse "
            // become axes; any other name is treated as a button. On release an axis gets
            // float.NaN instead of the value.
            if (isKey)
            {
                Input.SetKey(key, down);
            }
            else if (name == "Horizontal" || name == "Vertical" || name.StartsWith("Mouse "))
            {
                Input.SetAxis(name, down ? value : float.NaN);
            }
            else
            {
                Input.SetButton(name, down);
            }
        }

        private void Touch(string text, bool trigger)
        {
            (string first, string second) = Two(text);
            GameObject a = Find(first), b = Find(second);
            // Enter goes out in both directions before the step, and the pair is recorded so
            // SendStays starts sending Stay from the following physics steps.
            Send(a, b, trigger, "Enter");
            Send(b, a, trigger, "Enter");
            _Contacts.Add((a, b, trigger));
            Engine.Step();
        }

        private void Separate(string text)
        {
            (string first, string second) = Two(text);
            GameObject a = Find(first), b = Find(second);
            // The loop runs over a copy because entries are removed during it. Each matching
            // entry, in either order, sends one Exit each way, so a pair recorded twice gets two
            // Exits. Nothing matching still costs one step.
            foreach ((GameObject x, GameObject y, bool trigger) in _Contacts.ToArray())
            {
                if ((x == a && y == b) || (x == b && y == a))
                {
                    _Contacts.Remove((x, y, trigger));
                    Send(a, b, trigger, "Exit");
                    Send(b, a, trigger, "Exit");
                }
            }
            Engine.Step();
        }

        private void SendStays()
        {
            // Pairs whose objects have been destroyed compare equal to null through Unity's
            // overloaded ==, so they are dropped before any Stay is sent.
            _Contacts.RemoveAll(c => c.a == null || c.b == null);
            // Iterating a snapshot lets _Contacts change while messages are being delivered.
            foreach ((GameObject a, GameObject b, bool trigger) in _Contacts.ToArray())
            {
                Send(a, b, trigger, "Stay");
                Send(b, a, trigger, "Stay");
            }
        }

        /// <summary>What Unity's physics sends to self about other: OnCollisionX(Collision) or OnTriggerX(Collider), or their 2D forms.</summary>
        private static void Send(GameObject self, GameObject other, bool trigger, string phase)
        {
            // An object that has been destroyed receives nothing, not even Exit.
            if (self == null || other == null)
            {
                return;
            }
            Collider mine = self.GetComponent<Collider>(), theirs = other.GetComponent<Collider>();
            Collider2D mine2D = self.GetComponent<Collider2D>(), theirs2D = other.GetComponent<Collider2D>();
            // Only the 3D colliders are checked for being disabled.
            if ((mine != null && !mine.enabled) || (theirs != null && !theirs.enabled))
            {
                // A disabled collider touches nothing.
                return;
            }
            // The 2D path is taken only when self has a Collider2D and no 3D Collider. Otherwise
            // the 3D path runs, even when self has no collider at all, in which case theirs may be
            // null.
            if (mine == null && mine2D != null)
            {
                // 2D physics: OnCollisionX2D(Collision2D) / OnTriggerX2D(Collider2D).
                if (trigger)
                {
                    // theirs2D is null when the other object has no Collider2D; the message is
                    // still sent.
                    self.SendMessage("OnTrigger" + phase + "2D", theirs2D, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    self.SendMessage("OnCollision" + phase + "2D", new Collision2D(theirs2D), SendMessageOptions.DontRequireReceiver);
                }
                return;
            }
            if (trigger)
            {
                self.SendMessage("OnTrigger" + phase, theirs, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // A new Collision is built for each receiver.
                self.SendMessage("OnCollision" + phase, new Collision(mine, theirs), SendMessageOptions.DontRequireReceiver);
                // A child's collider reports to the body it belongs to as well (a compound collider).
                Rigidbody body = self.GetComponentInParent<Rigidbody>();
                // GetComponentInParent also searches self, so an object with its own Rigidbody
                // gets only the one message. Trigger messages are never forwarded to the body.
                if (body != null && body.gameObject != self)
                {
                    body.gameObject.SendMessage("OnCollision" + phase, new Collision(mine, theirs), SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void Show(GameObject go)
        {
            Transform t = go.transform;
            _Output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} active={1} position={2} rotation={3}",
                Path(t), go.activeInHierarchy, t.position, t.eulerAngles));
            // GetComponentsInChildren(true) includes inactive descendants and t itself, so
            // Distinct stops t from being listed twice.
            foreach (Transform child in new[] { t }.Concat(t.GetComponentsInChildren<Transform>(true)).Distinct())
            {
                string text = Texts(child.gameObject);
                if (text.Length > 0)
                {
                    // Full paths from the scene root are printed, in the same slash form Find
                    // accepts.
                    _Output.WriteLine("  " + Path(child) + (child.gameObject.activeInHierarchy ? "" : " (inactive)") + ": " + text);
                }
            }
        }

        /// <summary>
        /// Each part is added only when it differs from its default: a sprite colour other than
        /// white, a fill below 1, a scale other than one. Only the first material is described, and
        /// the final Trim removes the leading space when there is no label.
        /// </summary>
        private static string Texts(GameObject go)
        {
            StringBuilder text = new StringBuilder();
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.text != null)
            {
                // Newlines are escaped so each object stays on a single output line.
                text.Append('"').Append(label.text.Replace("\n", "\\n")).Append('"');
                if (!label.enabled)
                {
                    text.Append(" (disabled)");
                }
            }
            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
            {
                text.Append(" input=\"").Append(input.value).Append('"');
            }
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            {
                text.Append(" sprite=\"").Append(sprite.spriteName).Append('"');
            }
            if (sprite != null && sprite.color != Color.white)
            {
                text.Append(" color=").Append(sprite.color);
            }
            if (sprite != null && sprite.fillAmount < 1f)
            {
                text.Append(" fill=").Append(sprite.fillAmount.ToString("0.####", CultureInfo.InvariantCulture));
            }
            Renderer renderer = go.GetComponent<Renderer>();
            Material material = renderer != null && renderer.materials.Length > 0 ? renderer.materials[0] : null;
            if (material != null && !string.IsNullOrEmpty(material.name))
            {
                text.Append(" material=\"").Append(material.name).Append('"');
            }
            if (material != null && material.color != Color.white)
            {
                text.Append(" color=").Append(material.color);
            }
            Animator animator = go.GetComponent<Animator>();
            // Animator parameters come out sorted by name, and floats show up to four decimals.
            // For example, 0.5 prints as "0.5" and 0.33333 as "0.3333".
            SortedDictionary<string, object> parameters = animator != null ? animator.ParameterValues : null;
            if (parameters != null && parameters.Count > 0)
            {
                text.Append(" animator: ").Append(string.Join(" ", parameters.Select(p =>
                    p.Key + "=" + (p.Value is float f ? f.ToString("0.####", CultureInfo.InvariantCulture) : p.Value))));
            }
            ConstantForce constantForce = go.GetComponent<ConstantForce>();
            if (constantForce != null && constantForce.relativeForce != Vector3.zero)
            {
                text.Append(" relativeForce=").Append(constantForce.relativeForce);
            }
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && collider.isTrigger)
            {
                text.Append(" isTrigger=True");
            }
            if (go.transform.localScale != Vector3.one)
            {
                text.Append(" scale=").Append(go.transform.localScale);
            }
            return text.ToString().Trim();
        }

        private static string Path(Transform t)
        {
            // Same-named siblings give identical paths, and Find then resolves to the first of
            // them.
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        private void Tree(Transform t, int depth)
        {
            // Component type names other than Transform are joined with commas, as in
            // "[Camera,AudioSource]".
            string components = string.Join(",", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            string text = Texts(t.gameObject);
            // activeSelf marks only objects deactivated themselves, unlike Show's
            // activeInHierarchy. Children of an inactive parent are therefore not marked here.
            _Output.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)")
                + (components.Length > 0 ? " [" + components + "]" : "") + (text.Length > 0 ? " " + text : ""));
            // GetChild visits every child, inactive ones included, each indented two spaces deeper
            // than its parent.
            for (int i = 0; i < t.childCount; i++)
            {
                Tree(t.GetChild(i), depth + 1);
            }
        }
    }
}
