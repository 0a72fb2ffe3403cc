/*
 * Plays background music and sound effects through audio sources it adds to its own GameObject:
 * one for music and a pool of 32 for effects. Awake mutes effects, builds the sources in Init and
 * restores the effect volume after Init_Delay seconds. Effects are chosen from Effect_Clip by
 * index, SND_LIST value or lowercased name, and handed out round-robin over channels 1 to 31;
 * channel 0 is left for the fixed-channel calls. Volumes are kept on a 0 to 100 scale and divided
 * by 100 when applied. The context menu commands fill Effect_Clip from Resources and write a
 * matching SND_LIST enum file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager _instance;

    public AudioMixerGroup Group;
	public AudioClip[] BG_Clip;
    /// <summary>
    /// Index order here must match SND_LIST, because the SND_LIST overloads cast the enum straight
    /// to an index into this array; SndName and SndName2 rebuild both together.
    /// </summary>
    public SndClass[] Effect_Clip;

    private AudioSource Audio_BG;
    /// <summary>
    /// Init adds one component per slot, so every method that indexes this array needs Init to have
    /// run first.
    /// </summary>
    private AudioSource[] Audio_Effect = new AudioSource[32];
	/// <summary>
	/// Next channel Play_Effect will use; it cycles through 1 to 31 and never returns to 0.
	/// </summary>
	public int Effect_Channel;

	public float Snd_Old;
	
	public string snd_Url;
	public string snd_Url2;
	public string snd_Url3;	
	public string Enum_String;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

    static public string Clipboard
    {
        get
        {
            return GUIUtility.systemCopyBuffer;
        }
        set
        {
            GUIUtility.systemCopyBuffer = value;
        }
    }

    private void Awake()
    {
		Snd_Old = 100.0f;
		// SndVol is zeroed so effects requested during the first Init_Delay seconds play silent,
		// until SoundOn copies Snd_Old back.
		SndVol = 0;
        Init();
    }

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
            }
            return _instance;
        }
    }

    public float MusicVol = 100;
    public float SndVol = 100;
    /// <summary>
    /// This sets both scales but does not change sources already playing; BG_Change_Vol applies
    /// MusicVol to running music. If it is called before SoundOn fires, SndVol is later overwritten
    /// with Snd_Old.
    /// </summary>
    public void Sound_OnOff(float val)
    {
        MusicVol = val;
        SndVol = val;
    }


    public float Init_Delay = 0.5f;

    /// <summary>
    /// An out-of-range n is ignored. ClipName becomes the resource path s, not the clip's own name,
    /// and Play_Effect by name compares against that value.
    /// </summary>
    public void SoundClipLoad(int n,string s)
    {
        if(n>= Effect_Clip.Length || n<0)
        {
            return;
        }
        Effect_Clip[n].Clip = (AudioClip)Resources.Load(s);
        Effect_Clip[n].ClipName = s;
    }

    [ContextMenu("GetData")]
	public void SndName()
	{
        // Clips are loaded from the Resources folder at snd_Url, and their load order becomes both
        // the Effect_Clip index and the enum value.
        Object[] objAry = Resources.LoadAll(snd_Url);

        Effect_Clip = new SndClass[objAry.Length];

        for(int i=0;i< Effect_Clip.Length;++i)
        {
            Effect_Clip[i] = new SndClass();
            Effect_Clip[i].Clip = (AudioClip)objAry[i];
            Effect_Clip[i].ClipName = Effect_Clip[i].Clip.name;
            Effect_Clip[i].ClipName = Effect_Clip[i].ClipName.ToLower();
            Effect_Clip[i].N = i;
        }

        string[] Snd_Temp = new string[Effect_Clip.Length];

        Enum_String = "using System.Collections;\nusing System.Collections.Generic;\nusing UnityEngine;\n\n[System.Serializable]\npublic enum SND_LIST\n{\n";
        for (int i = 0; i < Effect_Clip.Length; ++i)
        {
            // Spaces are stripped and hyphens become underscores so the name can serve as an enum
            // member.
            string Temp_Snd_Name = Effect_Clip[i].ClipName.Replace(" ", "");

            Temp_Snd_Name = Temp_Snd_Name.Replace("-", "_");

            Snd_Temp[i] = Temp_Snd_Name;
            // Each earlier equal name appends one more underscore, checked in order: three clips
            // named hit become hit, hit_ and hit__, because the third matches hit first and then
            // hit_.
            for (int j = 0; j < i; ++j)
            {
                if (Snd_Temp[i].Equals(Snd_Temp[j]))
                {
                    Snd_Temp[i] += "_";
                    Temp_Snd_Name = Snd_Temp[i];
                }
            }

            // Only the first member gets an explicit 0 and the rest auto-increment, so each enum
            // value equals its Effect_Clip index.
            if (i == 0)
                Enum_String += string.Format("{0}=0,\n", Temp_Snd_Name);
            else
                Enum_String += string.Format("{0},\n", Temp_Snd_Name);
        }
        Enum_String += "};";

        try
        {
            // The old file is deleted first because FileMode.CreateNew fails when the file already
            // exists.
            System.IO.File.Delete(DefineFileName);
            // create a file to write to.
            System.IO.FileStream FS = new System.IO.FileStream(DefineFileName,System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
            System.IO.StreamWriter SW = new System.IO.StreamWriter(FS);

            if (SW != null)
            {
                SW.WriteLine(Enum_String);
                SW.Close();
            }

            FS.Close();
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message); //error message will show when there is an error
        }

        Clipboard = Enum_String;
    }

    public string DefineFileName = "Assets\\scripts\\util\\SoundDefine.cs";
    [ContextMenu("GetData2")]
    public void SndName2()
    {
        Object[] objAry = Resources.LoadAll(snd_Url);
        Object[] objAry2 = Resources.LoadAll(snd_Url2);
        Object[] objAry3 = Resources.LoadAll(snd_Url3);

        // The three folders are joined in the order snd_Url, snd_Url2, snd_Url3, so the enum
        // numbers run across all three.
        Effect_Clip = new SndClass[objAry.Length + objAry2.Length + objAry3.Length];

        int IndexTemp = 0;

        for (int i = 0; i < objAry.Length; ++i)
        {
            Effect_Clip[IndexTemp] = new SndClass();
            Effect_Clip[IndexTemp].Clip = (AudioClip)objAry[i];
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].Clip.name;
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].ClipName.ToLower();
            // N restarts at 0 for each folder, so it is the position within that folder and not
            // the Effect_Clip index.
            Effect_Clip[IndexTemp].N = i;

            IndexTemp++;
        }

        for (int i = 0; i < objAry2.Length; ++i)
        {
            Effect_Clip[IndexTemp] = new SndClass();
            Effect_Clip[IndexTemp].Clip = (AudioClip)objAry2[i];
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].Clip.name;
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].ClipName.ToLower();
            Effect_Clip[IndexTemp].N = i;
            IndexTemp++;
        }

        for (int i = 0; i < objAry3.Length; ++i)
        {
            Effect_Clip[IndexTemp] = new SndClass();
            Effect_Clip[IndexTemp].Clip = (AudioClip)objAry3[i];
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].Clip.name;
            Effect_Clip[IndexTemp].ClipName = Effect_Clip[IndexTemp].ClipName.ToLower();
            Effect_Clip[IndexTemp].N = i;
            IndexTemp++;
        }

        string[] Snd_Temp = new string[Effect_Clip.Length];

        Enum_String = "using System.Collections;\nusing System.Collections.Generic;\nusing UnityEngine;\n\n[System.Serializable]\npublic enum SND_LIST\n{\n";
        for (int i = 0; i< Effect_Clip.Length;++i)
        {
            string Temp_Snd_Name = Effect_Clip[i].ClipName.Replace(" ", "");

            Temp_Snd_Name = Temp_Snd_Name.Replace("-", "_");

            Snd_Temp[i] = Temp_Snd_Name;
            for(int j=0;j< i; ++j)
            {
                if(Snd_Temp[i].Equals(Snd_Temp[j]))
                {
                    Snd_Temp[i] += "_";
                    Temp_Snd_Name = Snd_Temp[i];
                }
            }

            if (i == 0)
                Enum_String += string.Format("{0}=0,\n", Temp_Snd_Name);
            else
                Enum_String += string.Format("{0},\n", Temp_Snd_Name);
        }
        Enum_String += "};";

        try
        {
            // create a file to write to.
            System.IO.FileStream FS = new System.IO.FileStream(DefineFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            System.IO.StreamWriter SW = new System.IO.StreamWriter(FS);

            if (SW != null)
            {
                SW.WriteLine(Enum_String);
                SW.Close();
            }

            FS.Close();
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message); //error message will show when there is an error
        }

        Clipboard = Enum_String;
    }

    public void Init()
    {

        // When Group is set, every source, music and effects alike, is routed through that mixer
        // group.
        Audio_BG = gameObject.AddComponent<AudioSource>();
		
        if (Group)
            Audio_BG.outputAudioMixerGroup = Group;
		
        for (int i = 0; i < Audio_Effect.Length; ++i)
        {
            Audio_Effect[i] = gameObject.AddComponent<AudioSource>();

            if (Group)
                Audio_Effect[i].outputAudioMixerGroup = Group;
        }
		
		Effect_Channel = 1;

        // SoundOn runs once, after Init_Delay seconds, and lifts the start-up mute.
        Invoke("SoundOn", Init_Delay);
    }

    void SoundOn()
    {
        SndVol = Snd_Old;
    }
	
    public float GetEFFSoundTime(int num)
    {
        return Effect_Clip[num].Clip.length;
    }

    public float GetBGSoundTime(int num)
    {
        return BG_Clip[num].length;
    }

    /// <summary>
    /// Channels from start_num upward are stopped, so passing 1 leaves channel 0 playing.
    /// </summary>
    public void Play_Effect_Stop(int start_num = 0)
    {
        for (int i = start_num; i < Audio_Effect.Length; ++i)
        {
            Audio_Effect[i].Stop();
        }
    }

    public void Play_Effect_Stop_Fade()
    {
        StartCoroutine(StopAll());
    }

    IEnumerator StopAll()
    {
        for(int i=0;i< 5; ++i)
        {
            // mul_value runs 1.0, 0.8, 0.6, 0.4, 0.2 and multiplies into the current volume, so a
            // source at 1.0 ends near 0.038 after about 0.2 seconds and is then stopped. The
            // lowered volume stays on the source until a play method sets it again.
            float mul_value = ((6.0f - (i + 1))*0.2f);
            for (int j = 0; j < Audio_Effect.Length; ++j)
            {
                if (Audio_Effect[j].isPlaying)
                {
                    Audio_Effect[j].volume = Audio_Effect[j].volume * mul_value;
                }
            }
            yield return new WaitForSeconds(0.04f);
        }

        for (int i = 0; i < Audio_Effect.Length; ++i)
        {
            if (Audio_Effect[i].isPlaying)
            {
                Audio_Effect[i].Stop();
            }
        }
    }

    public void Play_Effect_Stop_N(int n)
    {
        if (n < 0 || n >= Effect_Clip.Length)
            return;

        // Stops only the first source that plays slot n's clip, so overlapping copies of the same
        // sound keep playing.
        for (int i = 0; i < Audio_Effect.Length; ++i)
        {
            if (Audio_Effect[i] && Audio_Effect[i].clip && Audio_Effect[i].clip == Effect_Clip[n].Clip)
            {
                Debug.Log("snd stop-2");
                Audio_Effect[i].Stop();
                return;
            }
        }
    }


    public void Play_Effect_Stop_N(SND_LIST s_n)
    {
        int n = (int)s_n;
        if (n < 0 || n >= Effect_Clip.Length)
            return;

        for (int i = 0; i < Audio_Effect.Length; ++i)
        {
            if (Audio_Effect[i] && Audio_Effect[i].clip && Audio_Effect[i].clip == Effect_Clip[n].Clip)
            {
                Debug.Log("snd stop-2");
                Audio_Effect[i].Stop();
                return;
            }
        }
    }

    /// <summary>
    /// This compares the clip's own name case-sensitively, not the lowercased ClipName that
    /// Play_Effect by name uses.
    /// </summary>
    public void Play_Effect_Stop_N(string n)
    {
        for (int i = 0; i < Audio_Effect.Length; ++i)
        {
            if (Audio_Effect[i] && Audio_Effect[i].clip && Audio_Effect[i].clip.name == n)
            {
                Debug.Log("snd stop-3");
                Audio_Effect[i].Stop();
                return;
            }
        }
    }

    public void BG_FadeOut()
    {
        StartCoroutine(PlayBG_FadeOut(2.0f));
    }

    IEnumerator PlayBG_FadeOut(float _time)
    {
        // Ten steps of _time/10 each remove a tenth of the starting volume: from 0.8 over 2
        // seconds, 0.08 is removed every 0.2 seconds. The source is left near 0 after the stop,
        // and the next Play_BG sets its volume again.
        float t = _time / 10.0f;
        float vol_t = Audio_BG.volume / 10.0f;
        for (int i = 0; i < 10; ++i)
        {
            yield return new WaitForSeconds(t);
            Audio_BG.volume -= vol_t;
        }
        Stop_BG();
    }

    public void Stop_BG()
    {
        Audio_BG.Stop();
    }
    public void BG_Change_Vol()
    {
        float Calvol = MusicVol;
        Calvol /= 100.0f;
        Audio_BG.volume = Calvol;
    }

    public void Play_BG(SND_LIST num, float vol = -1.0f)
    {
        Play_BG((int)num, vol);
    }

    public void Play_BG(int num, float vol = -1.0f)
    {
        // A vol below 0 means use MusicVol, and values above 1 are read as percent. The result is
        // then scaled by MusicVol/100 as well, so a default call with MusicVol 80 gives 0.8 times
        // 0.8, a volume of 0.64.
        if (vol < 0)
            vol = MusicVol;

        if (vol > 1.0f)
            vol /= 100.0f;

        // The range is checked after volume normalisation, and an invalid num returns without
        // stopping the current music.
        if (num < 0 || num >= BG_Clip.Length)
            return;

        float Calvol = MusicVol;
        Calvol /= 100.0f;
        Audio_BG.clip = BG_Clip[num];
        Audio_BG.volume = vol *Calvol;
        Audio_BG.loop = true;

        Audio_BG.Stop();
        Audio_BG.Play();
    }

    public void Play_BG_NoLoop(int num, float vol = -1.0f)
    {
        if (vol < 0)
            vol = MusicVol;

        if (vol > 1.0f)
            vol /= 100.0f;

        // Music stops before the range check here, so an invalid num still silences it.
        Audio_BG.Stop();

        if (num < 0 || num >= BG_Clip.Length)
            return;

        float Calvol = MusicVol;
        Calvol /= 100.0f;
        Audio_BG.clip = BG_Clip[num];
        Audio_BG.volume = vol * Calvol;
        Audio_BG.loop = false;
        Audio_BG.Play();
    }
	
	/// <summary>
	/// num is a channel index into Audio_Effect, not a clip index.
	/// </summary>
	public bool isPlaying(int num)
	{
        if (num < 0 || num >= Audio_Effect.Length)
            return false;

        return Audio_Effect[num].isPlaying;
    }

    public void Play_Effect(SND_LIST snd, float vol = -1.0f, bool loop = false)
    {
        Play_Effect((int)snd, vol, loop);
    }

    public void Play_Effect(string _name, float vol = -1.0f, bool loop = false)
    {
        _name = _name.ToLower();

        // Every match plays, each on its own channel, so duplicate names sound together. A
        // ClipName set by SoundClipLoad keeps the case of its path, so a path with capitals never
        // matches the lowercased argument.
        for (int i=0;i< Effect_Clip.Length; ++i)
        {
            if(Effect_Clip[i].ClipName.Equals(_name))
            {
                Play_Effect(i,vol,loop);
            }
        }
    }

    public void Play_Effect_LoopTime(int num, float _time)
    {
        StartCoroutine(PlayEffect_EndTime(num , _time));
    }
	
    IEnumerator PlayEffect_EndTime(int num, float _time)
    {
		// Play_Effect uses the channel held in Effect_Channel before advancing it, so the saved
		// value is the channel this clip lands on. If num is out of range nothing plays, yet that
		// channel is still stopped after _time.
		int save_channel = Effect_Channel;
        Play_Effect(num, -1.0f, true);
        yield return new WaitForSeconds(_time);
        Audio_Effect[save_channel].Stop();
    }

    public void Play_Effect(int num, float vol = -1.0f, bool loop = false)
    {
        if (vol < 0)
            vol = SndVol;

        if (vol > 1.0f)
            vol /= 100.0f;

        if (num < 0 || num >= Effect_Clip.Length)
            return;

        
		// The current channel is taken, then the counter advances and wraps to 1, giving the order
		// 1, 2 ... 31, 1, so a 32nd effect in a row reuses the first one's channel.
		int Play_Channel = Effect_Channel;
		
		Effect_Channel ++;
        
		if(Effect_Channel >= Audio_Effect.Length)
			 Effect_Channel = 1;
		
		float Calvol = SndVol;
        Calvol /= 100.0f;
        // Clip and volume are set on every play, which also replaces any volume StopAll left
        // behind.
        Audio_Effect[Play_Channel].Stop();
        Audio_Effect[Play_Channel].clip = Effect_Clip[num].Clip;
        Audio_Effect[Play_Channel].volume = vol*Calvol;
        Audio_Effect[Play_Channel].loop = loop;
        Audio_Effect[Play_Channel].Play();
    }
	
	public void Play_Effect_Vol(SND_LIST num, float vol = -1.0f, bool loop = false, bool bg = false)
    {
        Play_Effect_Vol((int)num, vol, loop, bg);
    }

    public void Play_Effect_Vol(int num, float vol = -1.0f, bool loop = false, bool bg = false)
    {
        if (vol < 0)
            vol = SndVol;

        if (vol > 1.0f)
            vol /= 100.0f;

        if (num < 0 || num >= Effect_Clip.Length)
            return;


        int Play_Channel = Effect_Channel;

        Effect_Channel++;

        if (Effect_Channel >= Audio_Effect.Length)
            Effect_Channel = 1;

        if(bg)
        {
            Play_Channel = 0;
        }

        Audio_Effect[Play_Channel].Stop();
        Audio_Effect[Play_Channel].clip = Effect_Clip[num].Clip;
        // An explicit vol is not multiplied by SndVol/100, so it plays at that level whatever the
        // effect setting; a default vol still takes SndVol once. Effect_Channel advances even when
        // bg forces channel 0.
        Audio_Effect[Play_Channel].volume = vol;
        Audio_Effect[Play_Channel].loop = loop;
        Audio_Effect[Play_Channel].Play();
    }

    public void Play_Effect2(int num, float vol = -1.0f, bool loop = false)
    {
        if (vol < 0)
            vol = SndVol;

        if (vol > 1.0f)
            vol /= 100.0f;

        if (num < 0 || num >= Effect_Clip.Length)
            return;

        // This always plays on channel 0 and leaves Effect_Channel alone, so it replaces whatever
        // played there, including a bg effect from Play_Effect_Vol.
        int Play_Channel = 0;

        float Calvol = SndVol;
        Calvol /= 100.0f;
        Audio_Effect[Play_Channel].Stop();
        Audio_Effect[Play_Channel].clip = Effect_Clip[num].Clip;
        Audio_Effect[Play_Channel].volume = vol * Calvol;
        Audio_Effect[Play_Channel].loop = loop;
        Audio_Effect[Play_Channel].Play();
    }
}
