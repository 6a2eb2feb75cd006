// Stand-in for Unity's Shader: a named object; Shader.Find hands out one shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        /// <summary>Placeholder shader (named by whoever makes it).</summary>
        internal Shader()
        {
        }

        /// <summary>The shader of that name: the same object for the same name (no shader sources exist here).</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_Found[name] = shader;
            }
            return shader;
        }
    }
}
