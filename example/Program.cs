// The example plays the engine's part, and the calling scripts': it makes the GameObjects, sets what the
// Inspector would, runs the frames and makes the calls, then prints what the stand-ins hold.
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Setup;
using UnityEngine;

class Program
{
    /// <summary>
    /// The Sound object whose AudioSources Show reads; component order puts the music source first.
    /// </summary>
    static GameObject sound;

    static void Main(string[] args)
    {
        // The first argument, if given, replaces the Resources folder beside the build; Load and
        // LoadAll look under it.
        Resources.root = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Resources");

        sound = new GameObject("Sound");
        SoundManager sm = sound.AddComponent<SoundManager>();
        sm.snd_Url = "Sound";
        // Files come in ordinal name order, and a non-.wav file in Music loads as a plain Object
        // and makes Cast throw.
        sm.BG_Clip = Resources.LoadAll("Music").Cast<AudioClip>().ToArray();
        sm.DefineFileName = Path.Combine(AppContext.BaseDirectory, "SoundDefine.cs");
        // As the tests expect, SndName fills the effect slots from snd_Url and writes the enum
        // text to DefineFileName, which the next line prints.
        sm.SndName();
        Console.WriteLine("GetData wrote " + sm.DefineFileName + ":\n" + File.ReadAllText(sm.DefineFileName));

        // The tests show SndVol still 0 after 0.4 s and 100 by 0.6 s, so effects played before
        // then come out silent.
        Frames(0.6f);
        Show("after Init_Delay: SndVol " + sm.SndVol + ", SoundManager.Instance found: " + (SoundManager.Instance == sm));

        sm.Play_BG(0);
        sm.Play_Effect(0);
        // 50 is above 1, so it is read as percent: 0.5 at a setting of 100.
        sm.Play_Effect(SND_LIST.coin, 50);
        sm.Play_Effect("jump-up");
        Show("Play_BG(0), Play_Effect(0), Play_Effect(SND_LIST.coin, 50), Play_Effect(\"jump-up\")");

        // The fade runs in ten steps over two seconds, so the first Show finds the music near 0.5
        // and the second finds it stopped.
        sm.BG_FadeOut();
        Frames(1.1f);
        Show("BG_FadeOut, 1.1 s on");
        Frames(1.2f);
        Show("BG_FadeOut, 2.3 s on");

        sm.Play_Effect_LoopTime(3, 1.0f);
        // Play_Effect2 uses effect channel 0, and true makes it loop.
        sm.Play_Effect2(1, -1, true);
        sm.Play_Effect(2);
        Show("Play_Effect_LoopTime(3, 1), Play_Effect2(1, -1, true), Play_Effect(2)");
        // By now the LoopTime channel has stopped, and one-shot effects whose clip length has
        // passed drop out of Show.
        Frames(1.1f);
        Show("1.1 s on");
        sm.Play_Effect(0);
        // The tests show this leaving channel 0, Play_Effect2's loop, playing.
        sm.Play_Effect_Stop(1);
        Show("Play_Effect(0), Play_Effect_Stop(1)");
        sm.Play_Effect_Stop_Fade();
        Frames(0.3f);
        Show("Play_Effect_Stop_Fade, 0.3 s on");

        TouchCheck touch = new GameObject("Touch").AddComponent<TouchCheck>();
        touch.maxTime = 0.5f;
        touch.minSwipeDist = 50;
        // The touch begins at (100,200) and ends 0.1 s later at (400,220): 300 px across and 20
        // up, well inside maxTime 0.5.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100, 200) } };
        MonoBehaviour.RunFrame(0.1f);
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(400, 220) } };
        MonoBehaviour.RunFrame(0.1f);
        // Cleared so that later frames, such as the animation frame below, do not read the Ended
        // touch again.
        Input.touches = new Touch[0];
        _Swipe swipe = TouchCheck.GetSwipe();
        Console.WriteLine("-- swipe from (100,200) to (400,220) in 0.1 s: " + swipe.type + ", pow " + swipe.pow + ", Pow_Step " + swipe.Pow_Step);

        GameObject model = new GameObject("Model");
        Animation anim = model.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = "run" };
        // Set before the frame runs, because RunFrame calls Start, where the tests show the speed
        // being applied.
        model.AddComponent<aniMationSpeed>().Speed = 2;
        MonoBehaviour.RunFrame(0.1f);
        Console.WriteLine("-- aniMationSpeed 2: the run state's speed is " + anim["run"].speed);

        Console.WriteLine("-- progression events:");
        GA_Progression.NewEvent(GAProgressionStatus.Start, "world1", "level1", null);
        // A score of 0 still takes the with-score call, so the logged event carries 0, not null.
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "world1", "level1", 0, null);
    }

    static void Frames(float seconds)
    {
        // Runs 0.02 s frames until the sum reaches seconds, so Invokes and coroutine parts fall
        // due in time order.
        for (float t = 0; t < seconds; t += 0.02f)
            MonoBehaviour.RunFrame(0.02f);
    }

    static void Show(string step)
    {
        Console.WriteLine("-- " + step);
        // Index 0 is the music source and 1 + c is effect channel c; only playing sources are
        // printed.
        AudioSource[] s = sound.components.OfType<AudioSource>().ToArray();
        for (int i = 0; i < s.Length; ++i)
            if (s[i].isPlaying)
                Console.WriteLine("   " + (i == 0 ? "music" : "effect channel " + (i - 1)) + ": " + s[i].clip.name + ", volume " + s[i].volume.ToString("0.###") + (s[i].loop ? ", looping" : ""));
    }
}
