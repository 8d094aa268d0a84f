// Does the engine's part: builds the scene that the README tells of and runs its frames.
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Undying;

var go = new GameObject();
var animator = go.AddComponent<Animator>();
var renderer = go.AddComponent<Renderer>();
var director = go.AddComponent<PlayableDirector>();
// Its Start runs on the first Engine.Step, before the director advances, so playback begins within
// frame 1.
go.AddComponent<AutoPlayWithRedirect>();
var timeline = director.playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
director.SetGenericBinding(timeline.CreateTrack<AnimationTrack>("Animation"), animator);
var control = timeline.CreateTrack<AnimatorControlTrack>("Control");
director.SetGenericBinding(control, animator);
var clip = control.CreateClip<AnimatorControlAsset>();
(clip.start, clip.duration) = (0.5, 2);
// The stub fills only public or [SerializeField] fields, as a saved asset would, here setting
// layer 1 and the parameter name.
JsonUtility.FromJsonOverwrite("{\"layerIndex\":1,\"motionTimeParamName\":\"MotionTime\"}", clip.asset);
var indicate = timeline.CreateTrack<SkillIndicateTrack>("Indicate");
director.SetGenericBinding(indicate, renderer);
indicate.CreateClip<SkillIndicateAsset>().duration = 2;
// The grow clip covers [0, 2) and the shrink clip [2, 4), so the timeline lasts 4 s; the control
// clip above covers [0.5, 2.5).
var shrink = indicate.CreateClip<SkillIndicateAsset>();
(shrink.start, shrink.duration) = (2, 2);
((SkillIndicateAsset)shrink.asset)._grow = false;

// Sixteen 0.25 s frames span the 4 s; FadeEnter is called after the first step (0.25 s) and
// FadeExit after the tenth (2.5 s), each over 1 s.
for (int frame = 1; frame <= 16; frame++)
{
    Engine.Step(0.25f);
    if (frame == 1) director.FadeEnter(1);
    if (frame == 10) director.FadeExit(1);
    var output = go.GetComponent<PlayableDirectorAdditionalData>().Output;
    Console.WriteLine($"time {director.time:0.00} {director.state}: weight {output.GetWeight():0.00}, layer {animator.GetLayerWeight(1)}, MotionTime {animator.GetFloat("MotionTime"):0.00}, _Progress {renderer.material.GetFloat("_Progress"):0.00}");
}
