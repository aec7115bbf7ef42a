/*
 * Forwards effect and background-music play requests to SoundManager.Instance, by clip or by name;
 * background music is always requested with true as the second argument.
 */
using UnityEngine;

public class SoundHelper : MonoBehaviour
{
    public void PlayEFTByClip(AudioClip clip)
    {
        SoundManager.Instance.PlayEFT(clip);
    }
    public void PlayEFTByString(string name)
    {
        SoundManager.Instance.PlayEFT(name);
    }
    public void PlayBGMByString(string name)
    {
        SoundManager.Instance.PlayBGM(name, true);
    }
    public void PlayBGMByClip(AudioClip clip)
    {
        SoundManager.Instance.PlayBGM(clip, true);
    }
}
