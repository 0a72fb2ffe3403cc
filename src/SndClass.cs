using UnityEngine;

/// <summary>
/// One effect slot of SoundManager.Effect_Clip: the clip, the name it is found by, and its index
/// within the folder it came from.
/// </summary>
[System.Serializable]
public class SndClass
{
    public AudioClip Clip;
    public string ClipName;
    public int N;
}
