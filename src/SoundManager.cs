/*
 * Plays clips on a fixed set of AudioSources created in Start. Channel 0 carries looping
 * background music, and effects default to channel 1. Starting a clip on a channel stops whatever
 * was playing there.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
  AudioSource [] _audioChannels;

  [SerializeField, Range(1, 16)]
  int _audioChannelsSize = 2;

  void Start ()
  {
    _audioChannels = new AudioSource[_audioChannelsSize];
    for (int i = 0; i < _audioChannelsSize; i++)
      _audioChannels[i] = gameObject.AddComponent<AudioSource>();
  }

  void Update ()
  {
  }

  #region PUBLIC_METHODS
  public void playBGM(AudioClip audioClip)
  {
    playSound(audioClip, 0, true);
  }

  public void stopBGM()
  {
    stopSound(0);
  }

  public void playSound(AudioClip audioClip, int channel = 1, bool looped = false)
  {
    // Channel numbers past the created channels fall back to channel 1.
    if (channel >= _audioChannels.Length)
      channel = 1;
    AudioSource a = _audioChannels[channel];
    a.Stop();
    a.clip = audioClip;
    a.loop = looped;
    a.Play();
  }

  public void stopSound(int channel)
  {
    _audioChannels[channel].Stop();
  }
  #endregion
}
