// The host's scene data: what Unity's scene and prefab files held for the game's two scenes.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            EngineHost.RegisterScene("Loader", BuildLoader);
            EngineHost.RegisterScene("Main", BuildMain);
        }

        /// <summary>A new object under parent with the components named, in order.</summary>
        public static GameObject Make(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static void BuildLoader()
        {
            var loader = Make("Loader", null, typeof(LoaderSceneController)).GetComponent<LoaderSceneController>();
            loader.sceneToLoad = "Main";
            loader.waitTime = 1f;
        }

        public static void BuildMain()
        {
        }
    }
}
