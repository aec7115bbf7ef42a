/*
 * Serializable record pairing a sound id and file name with its AudioClip.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundData
{
    public string id;
    public string file;
    public AudioClip clip;
}
