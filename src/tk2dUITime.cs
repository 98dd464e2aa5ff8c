using UnityEngine;

public static class tk2dUITime
{
	static double lastRealTime;
	static float _deltaTime = 1.0f / 60.0f;
	public static float deltaTime { get { return _deltaTime; } }

	/// <summary>
	/// Initialize. Call somewhere in Start ()
	/// </summary>
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;	// a default
	}

	/// <summary>
	/// Call at beginning of every Update ()
	/// </summary>
	public static void Update()
	{
		float realTime = Time.realtimeSinceStartup;
		if (Time.timeScale < 0.001f)
		{
			_deltaTime = Mathf.Min( 1.0f / 15.0f, (float)(realTime - lastRealTime));
		}
		else
		{
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = realTime;
	}
}
