/*
 * Exercises Undying's director extensions on a 4 s timeline built from the stubs: each test gives
 * one director control, indicator and animation tracks, starts it with redirect or plain Play,
 * steps the engine in 0.5 s frames and checks director time and state, the redirect output's
 * weight, the animator's layer and float, and the material's _Progress. Engine.Step runs
 * behaviours' Start and Update before directors advance, so anything started during a step acts on
 * the time from before that step's advance.
 */
using System;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Undying;
using Xunit;

// Timeline of 4 s: control clip on [0.25, 3.25), indicator clips on [0, 2) and [2, 4); 0.5 s frames.
public class TimelineTests : IDisposable
{
    readonly GameObject go = new();
    readonly Animator animator;
    readonly Renderer renderer;
    readonly PlayableDirector director;

    public TimelineTests()
    {
        animator = go.AddComponent<Animator>();
        renderer = go.AddComponent<Renderer>();
        director = go.AddComponent<PlayableDirector>();
    }

    // Frame steps run every scene, so each test's director stops when it ends.
    public void Dispose() => director.Stop();

    void Build(bool bind = true)
    {
        var timeline = director.playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        var control = timeline.CreateTrack<AnimatorControlTrack>("");
        var indicate = timeline.CreateTrack<SkillIndicateTrack>("");
        // The animation track is third, index 2, which is the source port the redirect output is
        // expected to carry.
        var animation = timeline.CreateTrack<AnimationTrack>("");
        if (bind)
        {
            director.SetGenericBinding(control, animator);
            director.SetGenericBinding(indicate, renderer);
            director.SetGenericBinding(animation, animator);
        }
        var clip = control.CreateClip<AnimatorControlAsset>();
        (clip.start, clip.duration) = (0.25, 3);
        JsonUtility.FromJsonOverwrite("{\"layerIndex\":1,\"motionTimeParamName\":\"Motion\"}", clip.asset);
        indicate.CreateClip<SkillIndicateAsset>().duration = 2;
        var shrink = indicate.CreateClip<SkillIndicateAsset>();
        (shrink.start, shrink.duration) = (2, 2);
        ((SkillIndicateAsset)shrink.asset)._grow = false;
    }

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(0.5f);
    }

    /// <summary>
    /// Valid only once a redirected play has added PlayableDirectorAdditionalData; before that
    /// GetComponent gives null.
    /// </summary>
    float Weight => go.GetComponent<PlayableDirectorAdditionalData>().Output.GetWeight();

    [Fact]
    public void AutoPlayRedirectsTheAnimationOutputOnEachPlay()
    {
        Build();
        // The stub's Play keeps time, so 0.5 after one step means auto-play set the preset 2 s
        // back to 0 before the half-second advance.
        director.time = 2;
        go.AddComponent<AutoPlayWithRedirect>();
        Steps(1);
        Assert.Equal(0.5, director.time);
        var data = go.GetComponent<PlayableDirectorAdditionalData>();
        var original = (AnimationPlayableOutput)director.playableGraph.GetOutputByType<AnimationPlayableOutput>(0);
        // The original output is expected to lose its source and target, while the redirect output
        // takes the animator, port 2 and full weight.
        Assert.Null(original.GetSourcePlayable());
        Assert.Null(original.GetTarget());
        Assert.Same(animator, data.Output.GetTarget());
        Assert.NotNull(data.Output.GetSourcePlayable());
        Assert.Equal(2, data.Output.GetSourceOutputPort());
        Assert.Equal(1, Weight);
        director.PlayWithRedirectOutput();
        Assert.Same(data, go.GetComponent<PlayableDirectorAdditionalData>());
        Assert.True(data.Output.IsOutputValid());
        Assert.Null(((AnimationPlayableOutput)director.playableGraph.GetOutputByType<AnimationPlayableOutput>(0)).GetTarget());
    }

    [Fact]
    public void FadeEnterReplacesTheRunningFadeAndRaisesTheWeight()
    {
        Build();
        director.PlayWithRedirectOutput();
        director.FadeExit(2);
        director.FadeEnter(2);
        for (int i = 1; i <= 4; i++)
        {
            Steps(1);
            // The fade starts from 0, not from the current weight: each 0.5 s step of a 2 s fade
            // adds 0.25.
            Assert.Equal(i * 0.25f, Weight);
        }
        Assert.Null(go.GetComponent<Fade>());
        Assert.Equal(PlayState.Playing, director.state);
    }

    [Fact]
    public void FadeExitLowersTheWeightThenStops()
    {
        Build();
        director.PlayWithRedirectOutput();
        director.FadeExit(1);
        Steps(1);
        Assert.Equal((0.5f, PlayState.Playing), (Weight, director.state));
        Steps(1);
        Assert.Equal((0f, PlayState.Paused), (Weight, director.state));
        Assert.Null(go.GetComponent<Fade>());
    }

    [Fact]
    public void FadeExitEndsWithTheTimeline()
    {
        Build();
        director.PlayWithRedirectOutput();
        // Seven steps reach 3.5 s; the next clamps at the 4 s end, and the one after pauses the
        // director although the 10 s exit is far from done.
        Steps(7);
        director.FadeExit(10);
        Steps(1);
        Assert.Equal(PlayState.Playing, director.state);
        Steps(1);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Null(go.GetComponent<Fade>());
    }

    [Fact]
    public void AnimatorControlClipDrivesItsLayerFromWherePlaybackEntered()
    {
        Build();
        director.PlayWithRedirectOutput();
        var log = new System.IO.StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        Steps(4);
        // At 2 s the clip's local time is 1.75; it entered at local 0.25 (global 0.5 s), so Motion
        // is (1.75 - 0.25) / 3 = 0.5.
        var playing = (animator.GetLayerWeight(1), animator.GetFloat("Motion"));
        // Three more steps reach 3.5 s, past the clip's end at 3.25, so the clip pauses and its
        // layer weight goes back to 0.
        Steps(3);
        Console.SetOut(console);
        Assert.Equal((1f, 0.5f), playing);
        Assert.Equal(0, animator.GetLayerWeight(1));
        Assert.Equal(new[] { "设置Layer Weight 为 1", "设置Layer Weight 为 0" }, log.ToString().Split(Environment.NewLine)[..2]);
    }

    [Fact]
    public void SkillIndicateClipsGrowAndShrinkProgress()
    {
        Build();
        director.PlayWithRedirectOutput();
        Steps(1);
        // At 0.5 s the growing clip is 0.5 / 2 = 0.25 through; at 2.5 s the shrinking clip is 0.25
        // through, giving 1 - 0.25 = 0.75.
        Assert.Equal(0.25f, renderer.material.GetFloat("_Progress"));
        Steps(4);
        Assert.Equal(0.75f, renderer.material.GetFloat("_Progress"));
    }

    [Fact]
    public void FadeNeedsAPlayingRedirectedDirector()
    {
        // Before Build the director is paused and has no asset, and no Fade is expected to appear.
        director.FadeEnter(1);
        Assert.Null(go.GetComponent<Fade>());
        Build();
        director.Play();
        director.FadeExit(1);
        Steps(1);
        Assert.Null(go.GetComponent<Fade>());
        director.FadeEnter(1);
        Steps(1);
        Assert.Null(go.GetComponent<Fade>());
        Assert.Equal(PlayState.Playing, director.state);
    }

    [Fact]
    public void UnboundClipsSetNothing()
    {
        Build(false);
        director.PlayWithRedirectOutput();
        Steps(5);
        // Unbound tracks pass null player data, so after 2.5 s every value still has the stub's
        // default of 0.
        Assert.Equal((0f, 0f, 0f), (animator.GetLayerWeight(1), animator.GetFloat("Motion"), renderer.material.GetFloat("_Progress")));
    }
}
