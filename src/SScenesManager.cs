using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stack of the scenes opened through PushScene; PopScene goes back to one of its entries.
/// </summary>
public class SScenesManager
{
    private static SScenesManager instance = null;
    private List<string> m_Scenes = new List<string>();
    private AsyncOperation m_AsyncLoad = null;

    public static SScenesManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SScenesManager();
        }
        return instance;
    }

    /// <summary>
    /// Each scene is registered under its SceneNames member name, e.g. "SN_SCORE".
    /// </summary>
    public string getScreenName(SceneNames screen)
    {
        return screen.ToString();
    }

    public void PushScene(SceneNames screen)
    {
        string name = getScreenName(screen);
        m_Scenes.Add(name);
        SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Loads in the background; the load waits at progress 0.9 until activeScene lets it in.
    /// </summary>
    public void PushSceneAsync(SceneNames screen)
    {
        string name = getScreenName(screen);
        m_Scenes.Add(name);
        m_AsyncLoad = SceneManager.LoadSceneAsync(name);
        m_AsyncLoad.allowSceneActivation = false;
    }

    public float getAsyncProgress()
    {
        return m_AsyncLoad.progress;
    }

    public void activeScene()
    {
        m_AsyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Drops the entries above index and loads that entry's scene again; 0 is the first scene
    /// pushed, the menu.
    /// </summary>
    public void PopScene(int index)
    {
        string name = m_Scenes[index];
        m_Scenes.RemoveRange(index + 1, m_Scenes.Count - index - 1);
        SceneManager.LoadScene(name);
    }
}
