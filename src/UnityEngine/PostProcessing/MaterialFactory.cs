/*
 * Caches one runtime material per shader name, so repeated requests reuse one instance. Get builds
 * a material on its first request, and Dispose destroys every cached material and empties the
 * cache, after which Get creates fresh ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        /// <summary>
        /// Keyed by the full shader name; duplicate keys never occur because Get adds only after a
        /// failed lookup.
        /// </summary>
        Dictionary<string,Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Gets a runtime material from a given shader name. The material is created the first time the
        /// method is called.
        /// </summary>
        /// <param name="shaderName">Name of the shader.</param>
        /// <returns>The requested material.</returns>
        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                
                // Nothing is cached for an unknown shader, so a later call tries the lookup again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            m_Materials.Clear();
        }
    }
}
