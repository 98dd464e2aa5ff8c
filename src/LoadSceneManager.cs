/*
 * Loading-screen coroutine that sets 60 fps and timeScale 1, then reads GameChecker.Instance,
 * which builds it and loads its JSON. It also reads Singleton<ParseController>.Instance, unloads
 * unused assets, and loads scene SceneId asynchronously. Activation is held back for time seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneManager : MonoBehaviourExt
{
    public static int SceneId = 1;

    AsyncOperation nextScene;
    [SerializeField]
    private float time = 1;

    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        
        Time.timeScale = 1;

        print (GameChecker.Instance);
        print (Singleton<ParseController>.Instance);

        print("SceneId = " + SceneId);
        yield return Resources.UnloadUnusedAssets();
        print("Complete: UnloadUnusedAssets");
        nextScene = Application.LoadLevelAsync(SceneId);
        nextScene.allowSceneActivation = false;

        yield return new WaitForSeconds(time);
        nextScene.allowSceneActivation = true;
        yield return nextScene;
    }
}
