/*
 * Caches one Material per shader name, built on the first Get and reused after that. Dispose
 * destroys every cached material and empties the cache, so later Gets build new ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader name throws, and nothing is cached.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader);
                // Keeps the text after the last slash, so Hidden/Foo becomes PostFX - Foo; with no
                // slash LastIndexOf gives -1 and the whole name is kept.
                material.name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                // DontSave keeps the material out of saved scenes, so it is destroyed only through
                // Dispose.
                material.hideFlags = HideFlags.DontSave;

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var mat = enumerator.Current.Value;
                GraphicsUtils.Destroy(mat);
            }

            m_Materials.Clear();
        }
    }
}
