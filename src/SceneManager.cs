/*
 * Keeps one manager instance and routes all scene changes through static calls to it. Each scene
 * is a prefab loaded from Resources under "Scenes/<name>", parented under the manager and cached
 * by name in m_scenes. LoadScene records the previous and next names, then a coroutine waits one
 * frame and instantiates or reactivates the target. It then initializes the target, hides the
 * loading icon, and retires the previous scene by destroying or deactivating it. Start picks the
 * first scene from scenes already placed as children in editor mode, or otherwise from
 * OtherStartScene, InitialSceneForTest or "SplashScene" in that order.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
  /// <summary>
  /// Static so it survives Application.LoadLevel reloading MainScene, which replaces this instance;
  /// the new instance's Start reads it and then clears it.
  /// </summary>
  private static string OtherStartScene;

  public string InitialSceneForTest;
  public bool EditorMode = false;

  private System.Collections.Generic.Dictionary<string, SceneController> m_scenes;
  private string m_currentScene;
  private string m_lastScene;

  [SerializeField]
  private Camera m_mainCamera;
  [SerializeField]
  private GameObject m_loadingIcon;

  /// <summary>
  /// These static accessors read through m_instance, so they are only usable after some
  /// SceneManager's Awake has run.
  /// </summary>
  public static string CurrentScene {
    get {
      return m_instance.m_currentScene;
    }
  }
  public static string LastScene {
    get {
      return m_instance.m_lastScene;
    }
  }
  public static Camera MainCamera {
    get {
      return m_instance.m_mainCamera;
    }
  }
  public static GameObject LoadingIcon {
    get {
      return m_instance.m_loadingIcon;
    }
  }

  private float m_lastCircleRotation;
  /// <summary>
  /// Stored on the manager so the value outlives any single scene's objects.
  /// </summary>
  public static float LastCircleRotation {
    get {
      return m_instance.m_lastCircleRotation;
    }
    set {
      m_instance.m_lastCircleRotation = value;
    }
  }

  private Transform m_cachedTransform;

  public static void LoadCertainSceneInMainScene(string sceneName)
  {
    OtherStartScene = sceneName;
    RGSoundManager.Clear();
    Application.LoadLevel("MainScene");
  }

  public static void LoadScene(string sceneName)
  {
    m_instance._loadScene(sceneName, false);
  }

  public static void LoadScene(string sceneName, bool destroyCurrentScene)
  {
    m_instance._loadScene(sceneName, destroyCurrentScene);
  }

  #region Instance
  private static SceneManager m_instance = null;
  #endregion

  #region Load Scene
  private void _loadScene(string sceneName, bool destroyCurrentScene)
  {
    // The outgoing name must be saved before it is overwritten, because LoadingScene uses
    // m_lastScene to retire that scene.
    m_lastScene = m_currentScene;
    m_currentScene = sceneName;

    StartCoroutine(LoadingScene(m_currentScene, destroyCurrentScene));
  }

  private System.Collections.IEnumerator LoadingScene(string sceneName, bool destroyCurrentScene)
  {
    // Waiting one frame lets the caller's frame finish before any scene object is created or
    // switched.
    yield return null;

    // The first visit instantiates the prefab, and later visits reuse the cached object unless it
    // was destroyed on leaving.
    if (!m_scenes.ContainsKey(m_currentScene))
    {
      InstantiateScene(m_currentScene);
    }
    else
    {
      m_scenes[m_currentScene].CachedGameobject.SetActive(true);
    }

    // Runs on every entry, not only on creation, so a reused scene resets its visuals each time.
    m_scenes[m_currentScene].InitializeScene();

    LoadingIcon.SetActive(false);

    if (!string.IsNullOrEmpty(m_lastScene))
    {
      m_scenes[m_lastScene].OnLeaveScene();
      // Despite its name, the flag applies to the scene being left; removing it from the cache
      // forces a fresh instantiate on the next visit.
      if (destroyCurrentScene)
      {
        Destroy(m_scenes[m_lastScene].CachedGameobject);
        m_scenes.Remove(m_lastScene);
      }
      else
      {
        m_scenes[m_lastScene].CachedGameobject.SetActive(false);
      }
    }
  }
  #endregion

  #region Initializations
  void Awake()
  {
    m_instance = this;
    m_scenes = new System.Collections.Generic.Dictionary<string, SceneController>();

    m_cachedTransform = transform;
  }

  void Start()
  {
    if (EditorMode)
    {
      System.Collections.Generic.List<SceneController> CachedScenes =
        new System.Collections.Generic.List<SceneController>();

      for (int i = 0; i < m_cachedTransform.childCount; i++)
      {
        // Each child must carry a SceneController and is keyed by its GameObject name; two
        // children with the same name make Dictionary.Add throw.
        SceneController currentScene = m_cachedTransform.GetChild(i).GetComponent<SceneController>();
        m_scenes.Add(currentScene.name, currentScene);
        CachedScenes.Add(currentScene);
      }
      
      // The first active child in hierarchy order wins and any later children are deactivated;
      // with children A inactive, B active and C active, B becomes current and C is hidden.
      for(int i = 0; i < CachedScenes.Count; i++)
      {
        if (CachedScenes[i].CachedGameobject.activeSelf)
        {
          m_currentScene = CachedScenes[i].name as string;
          for (int j = CachedScenes.Count - 1; j > i; j--)
          {
            CachedScenes[j].CachedGameobject.SetActive(false);
          }

          break;
        }
      }

      // At least one child must be active, or m_currentScene stays null and this lookup throws.
      m_scenes[m_currentScene].InitializeScene();
    }
    else
    {
      if (string.IsNullOrEmpty(OtherStartScene))
      {
        if (string.IsNullOrEmpty(InitialSceneForTest))
        {
          m_currentScene = "SplashScene";
        }
        else
        {
          m_currentScene = InitialSceneForTest;
        }
      }
      else
      {
        m_currentScene = OtherStartScene;
      }

      // Clearing it makes a later reload of MainScene without LoadCertainSceneInMainScene fall
      // back to the defaults.
      OtherStartScene = null;
      InstantiateScene(m_currentScene);
      m_scenes[m_currentScene].InitializeScene();
    }
  }

  private void InstantiateScene(string sceneName)
  {
    // A missing prefab makes Instantiate fail, and the name is reset so it matches the dictionary
    // key instead of Unity's clone name.
    GameObject newScene = Instantiate(Resources.Load("Scenes/" + sceneName)) as GameObject;
    newScene.name = sceneName;
    newScene.transform.parent = m_cachedTransform;
    m_scenes.Add(sceneName, newScene.GetComponent<SceneController>());
  }
  #endregion
}
