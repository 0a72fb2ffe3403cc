using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The stand-ins keep static state (the clock, the live objects, Result_Swipe), so no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SoundManagerTests
{
    // Effect_Clip as GetData builds it from example/Resources/Sound: Explosion, coin, jump-up, power up.
    internal static SoundManager NewManager()
    {
        // Reset on every call because the GetData failure test points Resources.root at a temp
        // folder.
        Resources.root = Path.Combine(AppContext.BaseDirectory, "Resources");
        // AddComponent runs Awake before any of the fields below are set.
        SoundManager sm = new GameObject("Sound").AddComponent<SoundManager>();
        sm.snd_Url = "Sound";
        // Used by SndName2, which joins snd_Url, snd_Url2 and snd_Url3 in that order: 4 Sound
        // clips, 2 Music clips and 4 Sound clips give 10 slots.
        sm.snd_Url2 = "Music";
        sm.snd_Url3 = "Sound";
        sm.BG_Clip = Resources.LoadAll("Music").Cast<AudioClip>().ToArray();
        // Gives each manager a temp file of its own for its enum text.
        sm.DefineFileName = Path.GetTempFileName();
        sm.SndName();
        return sm;
    }

    internal static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
            MonoBehaviour.RunFrame(0.02f);
    }

    // [0] is the music source, [1 + c] effect channel c.
    static AudioSource[] Sources(SoundManager sm)
    {
        // Sources come in AddComponent order: [0] is music and [1 + c] is effect channel c.
        return sm.gameObject.components.OfType<AudioSource>().ToArray();
    }

    static SoundManager Started()
    {
        SoundManager sm = NewManager();
        // Long enough for the startup delay: SndVol reads 0 at 0.4 s and 100 at 0.6 s.
        Frames(0.6f);
        return sm;
    }

    [Fact]
    public void StartUpMakesTheSourcesAndRestoresEffectVolumeAfterInitDelay()
    {
        // Leaves this manager as the only SoundManager a search can find when Instance is checked
        // below.
        GameObject.all.Clear();
        SoundManager sm = NewManager();
        AudioSource[] s = Sources(sm);
        // One music source plus effect channels 0 to 31.
        Assert.Equal(33, s.Length);
        Assert.Null(s[0].outputAudioMixerGroup);

        sm.Play_Effect(0, 80);
        // During the startup delay SndVol is 0, so the first effect, on channel 1 (s[2]), gets
        // volume 0.
        Assert.Equal(0, s[2].volume);
        Frames(0.4f);
        Assert.Equal(0, sm.SndVol);
        Frames(0.2f);
        Assert.Equal(100, sm.SndVol);
        sm.Play_Effect(0, 80);
        // After the delay, 80 gives 0.8, and the play moves on to channel 2 (s[3]).
        Assert.Equal(0.8, s[3].volume, 5);

        SoundManager._instance = null;
        // With _instance cleared, Instance must hand back sm again.
        Assert.Same(sm, SoundManager.Instance);

        sm.Group = new AudioMixerGroup();
        sm.Init();
        // Skip(33) checks only the sources this second Init adds; the first 33 were made with no
        // group.
        Assert.All(Sources(sm).Skip(33), a => Assert.Same(sm.Group, a.outputAudioMixerGroup));
    }

    [Fact]
    public void MusicPlaysLoopsStopsAndIgnoresAnIndexOutOfRange()
    {
        SoundManager sm = Started();
        AudioSource bg = Sources(sm)[0];
        // SND_LIST.coin is 1, and in ordinal order bgm_stage comes before bgm_title, so this picks
        // bgm_title, which is 3.0 s long.
        sm.Play_BG(SND_LIST.coin);
        Assert.True(bg.isPlaying && bg.loop);
        Assert.Equal("bgm_title", bg.clip.name);
        Assert.Equal(3.0f, sm.GetBGSoundTime(1));

        // Index 2 is past the two music clips, so bgm_title stays.
        sm.Play_BG(2);
        Assert.Equal("bgm_title", bg.clip.name);
        sm.Play_BG_NoLoop(0);
        Assert.True(bg.isPlaying && !bg.loop);
        Assert.Equal("bgm_stage", bg.clip.name);
        // -1 leaves the music not playing.
        sm.Play_BG_NoLoop(-1);
        Assert.False(bg.isPlaying);

        sm.Play_BG(0);
        sm.Stop_BG();
        Assert.False(bg.isPlaying);
    }

    [Fact]
    public void MusicFadesOutInTenStepsOverTwoSecondsThenStops()
    {
        SoundManager sm = Started();
        AudioSource bg = Sources(sm)[0];
        sm.Play_BG(0);
        sm.BG_FadeOut();
        Frames(1.1f);
        // Ten steps over two seconds is one step of 0.1 every 0.2 s, so about 1.1 s in, five steps
        // give 0.5.
        Assert.Equal(0.5, bg.volume, 3);
        Assert.True(bg.isPlaying);
        Frames(1.2f);
        Assert.Equal(0, bg.volume, 3);
        Assert.False(bg.isPlaying);
    }

    // A negative vol takes the setting, above 1 is percent, and the result is scaled by setting/100.
    [Theory]
    [InlineData(100, -1, 1.0)]
    [InlineData(50, -1, 0.25)]
    [InlineData(50, 0.8, 0.4)]
    [InlineData(50, 80, 0.4)]
    [InlineData(50, 1, 0.5)]
    public void PlayCallsFollowTheVolumeRuleWithTheSettingOfSoundOnOff(float setting, float vol, double expected)
    {
        // Worked case: setting 50 with vol -1 uses the setting itself, 0.5, scaled by 0.5 to give
        // 0.25; vol 1 is not above 1, so it stays 1 and gives 0.5.
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        sm.Sound_OnOff(setting);
        sm.Play_BG(0, vol);
        sm.Play_Effect(0, vol);
        sm.Play_Effect2(0, vol);
        Assert.Equal(expected, s[0].volume, 5);
        Assert.Equal(expected, s[2].volume, 5);
        // s[1] is channel 0, Play_Effect2's; s[2] is channel 1, the first Play_Effect.
        Assert.Equal(expected, s[1].volume, 5);

        sm.BG_Change_Vol();
        Assert.Equal(setting / 100, s[0].volume, 5);
        sm.Play_Effect_Vol(0, 80);
        // Play_Effect_Vol gives 0.8 even at setting 50, so its volume is not scaled by the
        // setting.
        Assert.Equal(0.8, s[3].volume, 5);
    }

    [Fact]
    public void EffectsPlayOnTheirChannelsByNumberEnumAndName()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        sm.Play_Effect(0);
        sm.Play_Effect(SND_LIST.coin);
        // Name lookup ignores case: "Jump-Up" finds jump-up.
        sm.Play_Effect("Jump-Up");
        Assert.Equal(new[] { "Explosion", "coin", "jump-up" }, s.Skip(2).Take(3).Select(a => a.clip.name));
        Assert.True(s[2].isPlaying && !s[2].loop);
        // Three plays from channel 1 leave 4 as the next channel.
        Assert.Equal(4, sm.Effect_Channel);
        Assert.Equal(0.5f, sm.GetEFFSoundTime(1));

        sm.Play_Effect2(3);
        Assert.Equal("power up", s[1].clip.name);
        // Play_Effect2 does not advance Effect_Channel.
        Assert.Equal(4, sm.Effect_Channel);
        sm.Play_Effect_Vol(SND_LIST.coin, 30, true, true);
        Assert.True(s[1].isPlaying && s[1].loop);
        Assert.Equal(0.3, s[1].volume, 5);
        // These flags put coin on channel 0, looping at 0.3, yet Effect_Channel still moves to 5
        // and s[5] stays silent.
        Assert.Equal(5, sm.Effect_Channel);
        Assert.False(s[5].isPlaying);

        Assert.True(sm.isPlaying(1));
        // There are only four slots, 0 to 3, so 4 has nothing playing.
        Assert.False(sm.isPlaying(4));
        Frames(0.6f);
        Assert.False(sm.isPlaying(2));
        Array.Resize(ref sm.Effect_Clip, 33);
        // Resizing adds null slots up to 32, and isPlaying must answer false for one rather than
        // throw.
        Assert.False(sm.isPlaying(32));
    }

    [Fact]
    public void EffectChannelsTurnFromOneToThirtyOneAndWrap()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        for (int i = 0; i < 31; ++i)
            sm.Play_Effect(i % 4);
        // 31 plays fill channels 1 to 31 and wrap back to 1; channel 0 is never used.
        Assert.Equal(1, sm.Effect_Channel);
        Assert.False(s[1].isPlaying);
        Assert.All(s.Skip(2), a => Assert.True(a.isPlaying));
        sm.Play_Effect(3);
        // The 32nd play reuses channel 1 (s[2]).
        Assert.Equal("power up", s[2].clip.name);
    }

    [Fact]
    public void PlayEffectByNamePlaysEveryMatch()
    {
        SoundManager sm = NewManager();
        // No frames are run here; SndName2 puts coin in two slots, so the name matches twice and
        // fills channels 1 and 2.
        sm.SndName2();
        sm.Play_Effect("coin");
        Assert.Equal(3, sm.Effect_Channel);
        Assert.All(Sources(sm).Skip(2).Take(2), a => Assert.Equal("coin", a.clip.name));
    }

    [Fact]
    public void LoopTimeLoopsThenStopsItsChannel()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        sm.Play_Effect_LoopTime(1, 1.0f);
        Assert.True(s[2].loop);
        Frames(0.9f);
        Assert.True(s[2].isPlaying);
        Frames(0.2f);
        // The loop holds at 0.9 s and is stopped by 1.1 s.
        Assert.False(s[2].isPlaying);
    }

    [Fact]
    public void StopCallsStopTheNamedSources()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        // Layout: s[1] is channel 0; s[2] and s[3] play coin; s[4] and s[5] play jump-up.
        sm.Play_Effect2(0, -1, true);
        sm.Play_Effect(1, -1, true);
        sm.Play_Effect(1, -1, true);
        sm.Play_Effect(2, -1, true);
        sm.Play_Effect(2, -1, true);

        sm.Play_Effect_Stop_N(SND_LIST.coin);
        Assert.False(s[2].isPlaying);
        // Only the first source playing coin is stopped.
        Assert.True(s[3].isPlaying);
        sm.Play_Effect_Stop_N("jump-up");
        Assert.False(s[4].isPlaying);
        Assert.True(s[5].isPlaying);
        // Slot 9 does not exist; the call must not throw.
        sm.Play_Effect_Stop_N(9);
        sm.Play_Effect_Stop(1);
        // Stop(1) spares channel 0 but stops the numbered channels still playing.
        Assert.True(s[1].isPlaying);
        Assert.False(s[3].isPlaying || s[5].isPlaying);
        sm.Play_Effect_Stop();
        Assert.False(s[1].isPlaying);
    }

    [Fact]
    public void StopByNumberFindsTheSourceOfTheSlotsClipWhateverItsClipName()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        // Slot 1's ClipName becomes the path "Sound/coin", and slot 0's clip is named Explosion
        // while its ClipName is explosion, so stopping must match by clip.
        sm.SoundClipLoad(1, "Sound/coin");
        sm.Play_Effect(SND_LIST.explosion);
        sm.Play_Effect(1);
        sm.Play_Effect_Stop_N(SND_LIST.explosion);
        sm.Play_Effect_Stop_N(1);
        Assert.False(s[2].isPlaying || s[3].isPlaying);
    }

    [Fact]
    public void StopFadeScalesPlayingVolumesFiveTimesThenStops()
    {
        SoundManager sm = Started();
        AudioSource[] s = Sources(sm);
        sm.Play_Effect(0, 100, true);
        sm.Play_Effect(1, 50);
        // s[3] is stopped by hand, so the fade must leave its 0.5 untouched.
        s[3].Stop();
        sm.Play_Effect_Stop_Fade();
        Frames(0.1f);
        Assert.True(s[2].isPlaying && s[2].volume < 1);
        Frames(0.2f);
        Assert.False(s[2].isPlaying);
        // Scaled five times over about 0.3 s, then stopped.
        Assert.Equal(0.0384, s[2].volume, 4);
        Assert.Equal(0.5f, s[3].volume);
    }

    [Fact]
    public void SoundClipLoadFillsTheSlotFromResources()
    {
        SoundManager sm = Started();
        sm.SoundClipLoad(2, "Music/bgm_stage");
        Assert.Equal("bgm_stage", sm.Effect_Clip[2].Clip.name);
        Assert.Equal("Music/bgm_stage", sm.Effect_Clip[2].ClipName);
        sm.SoundClipLoad(4, "Music/bgm_title");
        sm.SoundClipLoad(-1, "Music/bgm_title");
        // Indexes 4 and -1 are out of range, so no slot takes bgm_title.
        Assert.DoesNotContain(sm.Effect_Clip, c => c.Clip.name == "bgm_title");
    }

    [Fact]
    public void GetDataRebuildsTheClipsAndReplacesTheEnumFile()
    {
        SoundManager sm = NewManager();
        // A long filler proves the file is replaced, not overwritten with an old tail left behind.
        File.WriteAllText(sm.DefineFileName, new string('x', 1000));
        sm.SndName();
        Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SoundDefine.expected")), File.ReadAllText(sm.DefineFileName));
        Assert.Equal(sm.Enum_String, SoundManager.Clipboard);
        // ClipNames are lowercased, and spaces and dashes are kept.
        Assert.Equal(new[] { "explosion", "coin", "jump-up", "power up" }, sm.Effect_Clip.Select(c => c.ClipName));
    }

    [Fact]
    public void GetDataFailsOnAnAssetThatIsNotAClipAndSkipsTheClipboardOnAFileError()
    {
        SoundManager sm = NewManager();
        SoundManager.Clipboard = "before";
        sm.DefineFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "SoundDefine.cs");
        Assert.Throws<DirectoryNotFoundException>(() => sm.SndName());
        // The write fails before the clipboard is set, so the clipboard keeps its old text.
        Assert.Equal("before", SoundManager.Clipboard);

        Resources.root = Directory.CreateTempSubdirectory().FullName;
        // Read makes notes.txt a plain Object, so treating it as an AudioClip throws.
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Resources.root, "Sound")).FullName, "notes.txt"), "");
        Assert.Throws<InvalidCastException>(() => sm.SndName());
    }

    [Fact]
    public void GetData2JoinsItsThreeFoldersInOrder()
    {
        SoundManager sm = NewManager();
        sm.SndName2();
        // N is the clip's index within its own folder.
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 0, 1, 2, 3 }, sm.Effect_Clip.Select(c => c.N));
        Assert.Equal("bgm_stage", sm.Effect_Clip[4].ClipName);
        // The Music names come in unchanged, and the repeated Sound names get a trailing
        // underscore.
        Assert.EndsWith("{\nexplosion=0,\ncoin,\njump_up,\npowerup,\nbgm_stage,\nbgm_title,\nexplosion_,\ncoin_,\njump_up_,\npowerup_,\n};", sm.Enum_String);
        Assert.Equal(sm.Enum_String, SoundManager.Clipboard);
    }

    [Fact]
    public void GetData2ReplacesTheFileThatDefineFileNameNames()
    {
        SoundManager sm = NewManager();
        File.WriteAllText(sm.DefineFileName, new string('x', 1000));
        sm.SndName2();
        Assert.Equal(sm.Enum_String + "\n", File.ReadAllText(sm.DefineFileName));
    }
}
