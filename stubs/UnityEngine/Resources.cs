// Stand-in for UnityEngine.Resources: loads the assets shipped in Resources/ beside the program.
// A PNG file is a Texture2D or a Sprite, Name.prefab.xml an inactive prefab template (a GameObject
// tree whose elements are component types and whose attributes set their public fields: a Vector3
// as "x,y,z", a Material named by its shader, references as paths inside the prefab). Any other
// asset (the fonts) is missing: null, as the engine answers. Assets are cached by path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            bool sprite = typeof(T) == typeof(Sprite);
            string key = sprite ? path + ":Sprite" : path;
            if (!cache.TryGetValue(key, out Object asset))
            {
                string file = Path.Combine(root, path);
                if (File.Exists(file + ".png"))
                {
                    asset = sprite ? MakeSprite(Load<Texture2D>(path)) : LoadTexture(file + ".png", Path.GetFileName(path));
                }
                else if (File.Exists(file + ".prefab.xml"))
                {
                    asset = LoadPrefab(XElement.Load(file + ".prefab.xml"));
                }
                cache[key] = asset;
            }
            return asset as T;
        }

        /// <summary>Every asset of type T in the folder at path (one per PNG file), or at the file itself.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            IEnumerable<string> files = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
                : new[] { path };
            return files.Select(Load<T>).Where(a => a != null).ToArray();
        }

        static Texture2D LoadTexture(string file, string name)
        {
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            Color32[] pixels = new Color32[image.Width * image.Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                // the engine's rows go bottom-up, the file's top-down
                int s = ((image.Height - 1 - i / image.Width) * image.Width + i % image.Width) * 4;
                pixels[i] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
            }
            Texture2D texture = new Texture2D(image.Width, image.Height);
            texture.SetPixels32(pixels);
            texture.Apply();
            texture.name = name;
            return texture;
        }

        static Sprite MakeSprite(Texture2D texture)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = texture.name;
            return sprite;
        }

        /// <summary>Builds the tree without Awake, then takes it out of the live objects: a template for Instantiate.</summary>
        static GameObject LoadPrefab(XElement element)
        {
            GameObject prefab = null;
            Host.Build(() =>
            {
                List<KeyValuePair<Component, XElement>> parts = new List<KeyValuePair<Component, XElement>>();
                prefab = MakeObject(element, null, parts);
                foreach (KeyValuePair<Component, XElement> part in parts)
                {
                    foreach (XAttribute a in part.Value.Attributes())
                    {
                        SetMember(part.Key, a.Name.LocalName, a.Value, prefab);
                    }
                }
                foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                {
                    Host.objects.Remove(t.gameObject);
                    t.gameObject.registered = false;
                }
            });
            return prefab;
        }

        static GameObject MakeObject(XElement element, Transform parent, List<KeyValuePair<Component, XElement>> parts)
        {
            GameObject go = new GameObject((string)element.Attribute("name"));
            go.transform.SetParent(parent, false);
            go.SetActive((bool?)element.Attribute("active") ?? true);
            foreach (XElement e in element.Elements())
            {
                if (e.Name.LocalName == "GameObject")
                {
                    MakeObject(e, go.transform, parts);
                }
                else
                {
                    Type type = typeof(Resources).Assembly.GetTypes().First(t => (t.Name == e.Name.LocalName || t.FullName == e.Name.LocalName) && typeof(Component).IsAssignableFrom(t));
                    parts.Add(new KeyValuePair<Component, XElement>(go.GetComponent(type) ?? go.AddComponent(type), e));
                }
            }
            return go;
        }

        static void SetMember(Component target, string member, string text, GameObject prefab)
        {
            FieldInfo field = target.GetType().GetField(member);
            object value;
            if (field.FieldType == typeof(Vector3))
            {
                float[] n = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                value = new Vector3(n[0], n[1], n[2]);
            }
            else if (field.FieldType == typeof(Material))
            {
                value = new Material(Shader.Find(text));
            }
            else
            {
                GameObject go = prefab;
                foreach (string name in text.Split('/'))
                {
                    go = go.transform.children.First(c => c.name == name).gameObject;
                }
                value = field.FieldType == typeof(GameObject) ? go : (object)go.GetComponent(field.FieldType);
            }
            field.SetValue(target, value);
        }
    }
}
