using UnityEngine;

namespace Tyrant.Utils
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Loads a text asset bundled under Resources; null when there is none by that name.
        /// </summary>
        public static TextAsset ToTextAsset(string resourceName)
        {
            return Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;
        }
    }
}
