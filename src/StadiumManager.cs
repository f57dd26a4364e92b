using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stadium Manager singleton class.
/// Handles asynchronous loading and unloading of stadium.
/// </summary>
public class StadiumManager : SingletonMonoBehaviour<StadiumManager>
{
    //Array of stadiums. Currently there is a mix up of stadiums based off of league indices.
    [SerializeField]
    private String[] m_Stadiums;

    //Private member fields.
    private String m_SceneName = String.Empty;
    private String m_OldSceneName = String.Empty;

    //Callback event to alert when a stadium is being loaded.
    private Action<Boolean> m_OnLoadedCallback;

    //General override preset.
    public override void Awake()
    {
        base.Awake();

        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    /// <summary>
    /// Loads the stadium.
    /// </summary>
    /// <param name="lOnComplete">On load complete.</param>
    public void LoadStadium(Action<Boolean> lOnComplete)
    {
        //Get the potential leagueIndex
        Int32 lCurrentLeagueIndex = LeagueConfigUtility.GetCurrentLeagueIndex();

        //it is negative, it must be FTUX, so our potential league is just league index '0'
        if (lCurrentLeagueIndex < 0)
        {
            lCurrentLeagueIndex = 0;
        }

        //Now load the stadium
        LoadStadium(m_Stadiums[lCurrentLeagueIndex], lOnComplete);
    }

    /// <summary>
    /// Loads the stadium.
    /// </summary>
    /// <param name="lStadiumName">L stadium name.</param>
    /// <param name="lOnComplete">On load complete.</param>
    private void LoadStadium(String lStadiumName, Action<Boolean> lOnComplete)
    {
        // Asking for the stadium that is already set reports false, and nothing is loaded.
        if (lStadiumName != m_SceneName)
        {
            m_OnLoadedCallback = lOnComplete;
            m_OldSceneName = m_SceneName;
            m_SceneName = lStadiumName;

            // Loading is chained: the old scene is unloaded first, and OnSceneUnloaded then starts
            // loading the new one.
            if (!String.IsNullOrEmpty(m_OldSceneName))
            {
                SceneManager.UnloadSceneAsync(m_OldSceneName);
            }
            else
            {
                LoadSceneAsync(m_SceneName) ;
            }
        }
        else if (lOnComplete != null)
        {
            lOnComplete(false);
        }
    }

    /// <summary>
    /// Raises the scene loaded event.
    /// </summary>
    /// <param name="lScene">L scene.</param>
    /// <param name="lLoadingMode">L loading mode.</param>
    private void OnSceneLoaded(Scene lScene, LoadSceneMode lLoadingMode)
    {
        //Stadium is ready
        Boolean lSuccess = false;

        // Loading the requested stadium reports true and loading any other scene
        // reports false.
        if (lScene.name == m_SceneName)
        {
            lSuccess = true;
        }

        // The callback is cleared after one use, so each load request is answered once at most.
        if (m_OnLoadedCallback != null)
        {
            m_OnLoadedCallback.Invoke(lSuccess);
            m_OnLoadedCallback = null;
        }
    }

    /// <summary>
    /// Raises the scene unloaded event.
    /// </summary>
    /// <param name="lScene">L scene.</param>
    private void OnSceneUnloaded(Scene lScene)
    {
        // Only the unload that LoadStadium started triggers the next load; other scenes unloading
        // are ignored.
        if (m_OldSceneName == lScene.name)
        {
            m_OldSceneName = String.Empty;
            LoadSceneAsync(m_SceneName);
        }
    }

    /// <summary>
    /// Loads the scene async.
    /// </summary>
    /// <param name="lStadiumName">L stadium name.</param>
    public void LoadSceneAsync(String lStadiumName)
    {
        // Additive mode keeps the scenes that are already loaded.
        SceneManager.LoadSceneAsync(lStadiumName, LoadSceneMode.Additive);
    }
}
