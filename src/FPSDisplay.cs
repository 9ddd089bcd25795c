using System;
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float _updateInterval = 0.5f;

    float _accum; // FPS accumulated over the interval
    int _frames; // Frames drawn over the interval
    float _timeLeft; // Left time for current interval
    
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start ()
    {
        if(guiText == null)
        {
            Debug.Log("FPSDisplay needs a GUIText component!");
            enabled = false;
            return;
        }
        _timeLeft = _updateInterval;
	}
	
	// Update is called once per frame
	void Update ()
    {
        _timeLeft -= Time.deltaTime;
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        if(_timeLeft <= 0)
        {
            float fps = _accum / _frames;
            string format = System.String.Format("FPS: {0:F2}", fps);
            guiText.text = format;

            _timeLeft = _updateInterval;
            _accum = 0.0f;
            _frames = 0;
        }
	}
}
