// Stand-in for Unity (UnityEngine.SceneManagement) and Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement): scenes are empty and the only assets are the game's text files in src/Assets, as src calls them.
using System;
using System.Collections;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        /// <summary>Unloads the objects not kept by DontDestroyOnLoad; the new scene has no objects of its own (the host may add them on sceneLoaded).</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) Engine.DestroyNow(g);
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        /// <summary>The scene loads on the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.Later(0f, () => { LoadScene(sceneName); op.Complete(); });
            return op;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance { public Scene Scene { get; internal set; } }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal sealed class Operation
    {
        public bool done, released;
        public AsyncOperationStatus status;
        public object result;
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal Operation op;
        public bool IsValid() => op != null && !op.released;
        public bool IsDone => op != null && op.done;
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public TObject Result => op?.result is TObject t ? t : default;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Completes on the next frame: the scene loads (empty).</summary>
        static AsyncOperationHandle<T> Next<T>(Action<Operation> work)
        {
            var op = new Operation();
            Engine.Later(0f, () => { work(op); op.done = true; });
            return new AsyncOperationHandle<T> { op = op };
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key) => Next<SceneInstance>(op =>
        {
            SceneManager.LoadScene(key.ToString());
            op.result = new SceneInstance { Scene = SceneManager.GetActiveScene() };
            op.status = AsyncOperationStatus.Succeeded;
        });

        /// <summary>A TextAsset is the text file named by its key in the game's Assets folder (beside the program); any other key fails.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) => Next<T>(op =>
        {
            var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", key + ".txt");
            if (typeof(T) == typeof(TextAsset) && System.IO.File.Exists(file))
            {
                op.result = new TextAsset(System.IO.File.ReadAllText(file));
                op.status = AsyncOperationStatus.Succeeded;
                return;
            }
            op.status = AsyncOperationStatus.Failed;
            Debug.LogError($"InvalidKeyException: No Location found for Key={key}, Type={typeof(T)}");
        });

        public static void Release<T>(AsyncOperationHandle<T> handle) { if (handle.op != null) handle.op.released = true; }
    }
}
