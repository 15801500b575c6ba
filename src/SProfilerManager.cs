/*
 * Measures a smoothed frame rate and an optional stopwatch while profiling is enabled, drawing the
 * rate on screen and logging a line whenever it drops below 23. GetInstance lazily creates one
 * persistent instance, and Awake copies the previous log aside before truncating it. initTime
 * starts the stopwatch, getCurrentTime reads and stops it, and setScreenAndMethod labels later log
 * lines.
 */
using System.IO;
using UnityEngine;

public class SProfilerManager : MonoBehaviour
{
	private static SProfilerManager instance = null;

	//Tiempo
	private float m_Time = 0f;
	private bool m_IsTimeInit = false;
	private string m_ScreenTitle = "";
	private string m_MessageTime = "";

	//FPS
	private float m_Fps;
	private float m_FpsResult = 0f;
	private const float m_MinFPS = 23f;

	private GUIStyle m_BoxStyle = null;
	private GUIStyle m_LabelStyle = null;

	private string m_CurrentScreen = "";
	private string m_CurrentMethod = "";

	//control para activa y desactivar por completo la toma de datos
	private bool m_IsProfileEnable = false;

	//Log
	private const string m_Log = "/logProfiler.txt";
	private const string m_LogOld = "/logProfilerOLD.txt";
	private StreamWriter m_OutputStream;

	public static SProfilerManager GetInstance()
	{
		if (instance == null) 
		{
			GameObject gameObject = new GameObject("SProfilerManager");
			GameObject.DontDestroyOnLoad(gameObject);
			instance = gameObject.AddComponent<SProfilerManager>();
		}	
			
		return instance; 
	}
		
	void Awake ()
	{		
		GUISkin skin = new GUISkin();
		m_BoxStyle = new GUIStyle(skin.box);
		m_BoxStyle.fontSize = 60;
		m_LabelStyle = new GUIStyle(skin.label);
		m_LabelStyle.fontSize = 50;

		// Must run before the writer below opens the log with append off, which empties it;
		// copying first keeps the previous run's log.
		copyLog();

		m_OutputStream = new StreamWriter(Application.persistentDataPath + m_Log, false);
	}

	private void copyLog ()
	{
		if (File.Exists(Application.persistentDataPath + m_Log)) 
		{
			StreamReader reader = new StreamReader(Application.persistentDataPath + m_Log);
			StreamWriter ostream = new StreamWriter(Application.persistentDataPath + m_LogOld);

			ostream.Write(reader.ReadToEnd());

			reader.Close();
			ostream.Close();
		}
	}

	void writeLog ()
	{
		if (m_OutputStream != null) 
		{
			m_OutputStream.WriteLine("FPS: " + m_FpsResult + " Screen: " + m_CurrentScreen + " Method: " + m_CurrentMethod);
			m_OutputStream.Flush();
		}
	}

	//Para activar o no la toma de datos del profile
	public void setEnable (bool enable)
	{
		m_IsProfileEnable = enable;
	}

	public void initTime (SceneNames screen, string msg)
	{
		m_Time = 0f;
		m_IsTimeInit = true;
		m_ScreenTitle = SScenesManager.GetInstance().getScreenName(screen);

		m_MessageTime = msg;
	}

	public float getCurrentTime ()
	{
		// Reading the time also stops it, so later OnGUI passes add nothing until initTime resets
		// it to zero.
		m_IsTimeInit = false;

		return m_Time;
	}

	public float getCurrentFPS ()
	{
		return m_FpsResult;
	}

	public void setScreenAndMethod (SceneNames screen, string method)
	{
		m_CurrentMethod = method;
		m_CurrentScreen = SScenesManager.GetInstance().getScreenName(screen);
	}

	void OnGUI ()
	{
		if (m_IsProfileEnable) 
		{
			float dt = Time.deltaTime;
			// m_Fps holds an exponential average of frame time that moves 10% toward each new
			// delta; e.g. from 0.02 with a 0.04 delta it becomes 0.022, giving 1/0.022 ≈ 45.5 FPS.
			m_Fps += (dt - m_Fps) * 0.1f;
			m_FpsResult = 1f / m_Fps;
			// Time advances only while profiling is enabled, because accumulation sits inside this
			// check.
			if (m_IsTimeInit)
				m_Time += dt;
			if (m_FpsResult < m_MinFPS)
				writeLog();

			GUI.Box(new Rect(10, 10, Screen.width * 0.5f, Screen.height * 0.5f), "Profiler", m_BoxStyle);
			GUI.Label(new Rect(10, 60, Screen.width * 0.5f, Screen.height * 0.5f), "FPS " + m_FpsResult.ToString("F2"), m_LabelStyle);
		}
	}

	void OnDestroy ()
	{
		if (m_OutputStream != null) 
		{
			m_OutputStream.Close();
			m_OutputStream = null;
		}
	}
}
