using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Host
{
    /// <summary>
    /// The Unity player's part: boots the engine stand-in, builds the island scene and runs the
    /// typed commands (show, tap, call, type, axis, press, touch, set, tick, quit).
    /// </summary>
    public class HostGame
    {
        static List<KeyValuePair<FieldInfo, object>> statics;

        public bool Quitted { get; private set; }

        public static HostGame Start(string dataDir)
        {
            // A game before this one in the process (tests) finishes its saves first.
            Survival.LoadSaveHelper.WaitForSaves();
            Directory.CreateDirectory(dataDir);
            Engine.Reset();
            // Fingers left on the screen by a game before this one (tests) are lifted.
            Input.SetTouches();
            Engine.PersistentDataPath = Path.GetFullPath(dataDir);
            RestoreGameStatics();
            var kit = new SceneKit();
            IslandScene.Build(kit);
            kit.Finish();
            Zenject.DiContainer.InjectScene();
            Engine.Tick(Engine.FrameTime);
            return new HostGame();
        }

        /// <summary>
        /// Puts the game's static fields back to their first values, so a second game in the same
        /// process (tests) starts as a fresh program would.
        /// </summary>
        static void RestoreGameStatics()
        {
            if (statics == null)
            {
                statics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (var type in Assembly.Load("Survival").GetTypes().Where(t => !t.IsGenericTypeDefinition))
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsInitOnly && !field.IsLiteral)
                            statics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                return;
            }
            foreach (var pair in statics)
                pair.Key.SetValue(null, pair.Value);
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Run(string line)
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                Execute(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        void Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "show":
                    Console.Write(Show(rest.Length == 0 ? null : rest));
                    return;
                case "tap":
                    Tap(rest);
                    break;
                case "call":
                    Call(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "axis":
                    var axis = rest.Split(' ');
                    CrossPlatformInputManager.SetAxis(axis[0], float.Parse(axis[axis.Length - 1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Input.Press(rest);
                    break;
                case "touch":
                    SetTouch(rest);
                    break;
                case "set":
                    Set(rest);
                    break;
                case "tick":
                    Engine.Tick(float.Parse(rest, CultureInfo.InvariantCulture));
                    Console.WriteLine("time " + Time.time.ToString("0.##", CultureInfo.InvariantCulture));
                    return;
                case "quit":
                    Quit();
                    return;
                default:
                    Console.WriteLine("unknown command: " + command + " (show, tap, call, type, axis, press, touch, set, tick, quit)");
                    return;
            }
            Engine.Tick(Engine.FrameTime);
        }

        public void Quit()
        {
            if (Quitted)
                return;
            Quitted = true;
            Engine.Quit();
        }

        public void Tick(float seconds)
        {
            Engine.Tick(seconds);
        }

        /// <summary>The active objects under the named one (or the whole scene) with their widgets.</summary>
        public string Show(string name)
        {
            var text = new StringBuilder();
            if (name == null)
            {
                foreach (var root in Engine.Roots.Where(r => r != null && r.activeInHierarchy))
                    Describe(root.transform, 0, text);
            }
            else
            {
                var go = FindActive(name);
                if (go != null)
                    Describe(go.transform, 0, text);
            }
            return text.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(t.name);
            var go = t.gameObject;
            var label = go.GetComponent<Text>();
            if (label != null && label.enabled)
                text.Append(" \"").Append(label.text).Append('"');
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
                text.Append(" [").Append(image.sprite.name).Append(']');
            var button = go.GetComponent<Button>();
            if (button != null)
                text.Append(button.interactable ? " (button)" : " (button, disabled)");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                text.Append(toggle.isOn ? " [x]" : " [ ]").Append(toggle.interactable ? "" : " disabled");
            var slider = go.GetComponent<Slider>();
            if (slider != null)
                text.Append(" =").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            var input = go.GetComponent<InputField>();
            if (input != null)
                text.Append(" {").Append(input.text).Append('}');
            text.AppendLine();
            for (var i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                    Describe(child, depth + 1, text);
            }
        }

        /// <summary>An active (or any) object whose hierarchy path ends with the given name or path.</summary>
        public static GameObject FindActive(string path, bool inactiveToo = false)
        {
            var matches = new List<Transform>();
            foreach (var root in Engine.Roots.Where(r => r != null && (inactiveToo || r.activeInHierarchy)))
                Collect(root.transform, "/" + path.Trim('/'), matches, inactiveToo);
            if (matches.Count == 0)
            {
                Console.WriteLine("not found: " + path);
                return null;
            }
            if (matches.Count > 1)
                Console.WriteLine("ambiguous: " + string.Join(", ", matches.Select(PathOf)) + "; using the first");
            return matches[0].gameObject;
        }

        static void Collect(Transform t, string suffix, List<Transform> matches, bool inactiveToo)
        {
            if (("/" + PathOf(t)).EndsWith(suffix, StringComparison.Ordinal))
                matches.Add(t);
            for (var i = 0; i < t.childCount; i++)
                if (inactiveToo || t.GetChild(i).gameObject.activeSelf)
                    Collect(t.GetChild(i), suffix, matches, inactiveToo);
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static void Tap(string name)
        {
            var go = FindActive(name);
            if (go == null)
                return;
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            if (button != null)
            {
                if (button.interactable && button.enabled)
                    button.onClick.Invoke();
                else
                    Console.WriteLine("disabled: " + name);
            }
            else if (toggle != null)
            {
                if (toggle.interactable && toggle.enabled)
                    toggle.isOn = !toggle.isOn || (toggle.group != null && !toggle.group.allowSwitchOff);
                else
                    Console.WriteLine("disabled: " + name);
            }
            else
                Console.WriteLine("not a button or toggle: " + name);
        }

        /// <summary>call Component[#n].Method args: a handler the scene's triggers or animation events call.</summary>
        static void Call(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var dot = parts[0].LastIndexOf('.');
            var target = parts[0].Substring(0, dot);
            var methodName = parts[0].Substring(dot + 1);
            var component = FindComponent(target);
            if (component == null)
            {
                Console.WriteLine("not found: " + target);
                return;
            }
            var args = parts.Skip(1).ToArray();
            var method = component.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            if (method == null)
            {
                Console.WriteLine("no method " + methodName + " with " + args.Length + " arguments on " + target);
                return;
            }
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
                values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
            var result = method.Invoke(component, values);
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour behaviour)
                behaviour.StartCoroutine(routine);
            else if (method.ReturnType != typeof(void))
                Console.WriteLine("=> " + result);
        }

        /// <summary>The n-th component (active ones first) of the type named "Type[#n]".</summary>
        static Component FindComponent(string target)
        {
            var index = 0;
            var hash = target.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(target.Substring(hash + 1));
                target = target.Substring(0, hash);
            }
            var all = Engine.Roots.Where(r => r != null)
                .SelectMany(r => r.GetComponentsInChildren<Component>(true))
                .Where(c => c.GetType().Name == target)
                .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1)
                .ToList();
            return index < all.Count ? all[index] : null;
        }

        static object Convert(string arg, System.Type type)
        {
            if (type == typeof(string))
                return arg;
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            if (type == typeof(bool))
                return bool.Parse(arg);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion) || type == typeof(UnityEngine.EventSystems.PointerEventData))
            {
                // A screen point, a position or Euler angles: "x,y" or "x,y,z".
                var xyz = arg.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                var point = new Vector3(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0f);
                if (type == typeof(Vector3))
                    return point;
                if (type == typeof(Vector2))
                    return (Vector2)point;
                if (type == typeof(Quaternion))
                    return Quaternion.Euler(point);
                return new UnityEngine.EventSystems.PointerEventData { position = point };
            }
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>type object text: into an InputField, or a number that moves a Slider.</summary>
        static void Type(string rest)
        {
            var space = rest.IndexOf(' ');
            var name = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? "" : rest.Substring(space + 1);
            var go = FindActive(name);
            if (go == null)
                return;
            var input = go.GetComponent<InputField>();
            var slider = go.GetComponent<Slider>();
            if (input != null)
            {
                input.text = text;
                input.onEndEdit.Invoke(input.text);
            }
            else if (slider != null)
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            else
                Console.WriteLine("not an input field or slider: " + name);
        }

        /// <summary>touch finger Began|Moved|Stationary x,y puts a finger down or moves it (kept until changed); Ended lifts it.</summary>
        static void SetTouch(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var touches = Input.touches.ToList();
            var finger = int.Parse(parts[0]);
            var index = touches.FindIndex(t => t.fingerId == finger);
            if (index >= 0)
                touches.RemoveAt(index);
            if (!parts[1].Equals("Ended", StringComparison.OrdinalIgnoreCase))
                touches.Insert(index < 0 ? touches.Count : index, new Touch
                {
                    fingerId = finger,
                    phase = (TouchPhase)Convert(parts[1], typeof(TouchPhase)),
                    position = (Vector2)Convert(parts[2], typeof(Vector2))
                });
            Input.SetTouches(touches.ToArray());
        }

        /// <summary>
        /// set Component[#n].member[.member] [value], or set object.member (a member of the object, as its
        /// active state, or of one of its components): a value the scene's Inspector would hold. Prints it.
        /// </summary>
        static void Set(string rest)
        {
            var space = rest.IndexOf(' ');
            var path = (space < 0 ? rest : rest.Substring(0, space)).Split('.');
            object owner = FindComponent(path[0]);
            if (owner == null)
            {
                var go = FindActive(path[0], true);
                if (go == null)
                    return;
                owner = new object[] { go }.Concat(go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
                    .FirstOrDefault(o => Member(o, path[1]) != null) ?? go;
            }
            for (var i = 1; i < path.Length - 1 && owner != null; i++)
                owner = Get(owner, path[i]);
            var name = path[path.Length - 1];
            var member = owner == null ? null : Member(owner, name);
            if (member == null)
            {
                Console.WriteLine("no field or property " + name + " on " + string.Join(".", path.Take(path.Length - 1)));
                return;
            }
            if (space >= 0)
            {
                var value = rest.Substring(space + 1).Trim();
                if (owner is GameObject go && name == "active")
                    go.SetActive(bool.Parse(value));
                else if (member is FieldInfo field)
                    field.SetValue(owner, Convert(value, field.FieldType));
                else
                    ((PropertyInfo)member).SetValue(owner, Convert(value, ((PropertyInfo)member).PropertyType));
            }
            var now = Get(owner, name);
            Console.WriteLine(string.Join(".", path) + " = " + (now is Quaternion q ? q.eulerAngles : now));
        }

        static MemberInfo Member(object owner, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (MemberInfo)owner.GetType().GetField(name, flags) ?? owner.GetType().GetProperty(name, flags);
        }

        static object Get(object owner, string name)
        {
            var member = Member(owner, name);
            if (owner is GameObject go && name == "active")
                return go.activeSelf;
            return member is FieldInfo field ? field.GetValue(owner) : (member as PropertyInfo)?.GetValue(owner);
        }
    }
}
