/*
 * Averages the per-frame rate over one-second windows in Update and draws the latest average with
 * OnGUI.
 */
using UnityEngine;

public class FPSManage : MonoBehaviour {

	public UILabel m_FPS;
	private float _updateInterval = 1.0f;
	private float _accum = 0f;
	private int _frames = 0;
	private float _timeLeft;  
	protected GUIStyle style;
	private string fpsFormat;

	// Use this for initialization
	void Start () {
		
		_timeLeft = _updateInterval;   
		fpsFormat = string.Empty;
		InitStyles();
	}
	
	protected virtual void InitStyles() {
		style = new GUIStyle();
		
		style.normal.textColor = Color.white;
		style.fontSize = 20;
		style.fontStyle = FontStyle.BoldAndItalic;
		style.alignment = TextAnchor.UpperLeft;
		style.wordWrap = true;
	}
	
	void OnGUI() {
		GUI.Label(new Rect(10f, 10f, 100f, 40f),fpsFormat, style);
	}
	
	void Update () {
		
		_timeLeft -= Time.deltaTime;  
		// Each frame adds timeScale/deltaTime, so at deltaTime 0.02 and timeScale 1 each frame
		// adds 50.
		_accum += Time.timeScale/Time.deltaTime;
		++_frames;
		
		if( _timeLeft <= 0.0 ) { 
			// This is the mean of the per-frame rates: about 50 frames of 50 each give 50.00FPS.
			float fps = _accum /_frames;  
			fpsFormat =  string.Format("{0:F2}FPS",fps);
			
			_timeLeft = _updateInterval;     
			_accum = 0.0f; 
			_frames = 0;
		}
		
	}
	
}
