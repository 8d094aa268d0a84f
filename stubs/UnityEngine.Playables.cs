// Plain stand-in for Unity's Playables, Animations and Timeline: PlayableDirector.Play builds one
// graph from its timeline, and each frame step plays the clips' behaviours at the director's time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public struct FrameData { }

    public class PlayableGraph
    {
        internal bool valid;
        internal readonly List<PlayableOutput> outputs = new();
        internal readonly List<(TimelineClip clip, Playable playable, object playerData)> clips = new();
        public bool IsValid() => valid;
        /// <summary>
        /// A missing index gives null in this stub, where Unity gives PlayableOutput.Null; the
        /// stub's IsOutputValid treats null as invalid.
        /// </summary>
        public PlayableOutput GetOutputByType<T>(int index) where T : PlayableOutput => outputs.OfType<T>().ElementAtOrDefault(index);
    }

    public class Playable
    {
        public static readonly Playable Null = null;
        internal PlayableBehaviour behaviour;
        internal double time, duration;
        internal bool playing;
        public double GetTime() => time;
        public double GetDuration() => duration;
    }

    public class ScriptPlayable<T> : Playable where T : PlayableBehaviour, new()
    {
        /// <summary>
        /// This stub ignores the graph argument, unlike Unity, where the playable is created in and
        /// owned by that graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph) => new() { behaviour = new T() };
        public T GetBehaviour() => (T)behaviour;
    }

    public class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public class PlayableOutput
    {
        internal PlayableGraph graph;
        Playable source;
        int port;
        float weight = 1;
        public Playable GetSourcePlayable() => source;
        public int GetSourceOutputPort() => port;
        public void SetSourcePlayable(Playable value, int port = 0) => (source, this.port) = (value, port);
        public float GetWeight() => weight;
        public void SetWeight(float value) => weight = value;
    }

    public static class PlayableOutputExtensions
    {
        public static bool IsOutputValid(this PlayableOutput output) => output != null && output.graph.IsValid();
    }

    public class PlayableDirector : Behaviour
    {
        readonly Dictionary<Object, Object> bindings = new();
        public TimelineAsset playableAsset;
        public double time;
        public PlayState state { get; private set; }
        public PlayableGraph playableGraph { get; private set; } = new();
        public double duration => playableAsset.tracks.SelectMany(track => track.clips).Max(clip => clip.start + clip.duration);

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;

        // Unless the graph stands: each clip's playable, and an output per animation track.
        public void Play()
        {
            if (!playableGraph.IsValid())
            {
                playableGraph = new() { valid = true };
                var timelinePlayable = new Playable();
                foreach (var track in playableAsset.tracks)
                {
                    bindings.TryGetValue(track, out var bound);
                    if (track is AnimationTrack)
                        AnimationPlayableOutput.Create(playableGraph, "", bound as Animator).SetSourcePlayable(timelinePlayable, playableAsset.tracks.IndexOf(track));
                    foreach (var clip in track.clips)
                    {
                        var playable = clip.asset.CreatePlayable(playableGraph, gameObject);
                        playable.duration = clip.duration;
                        playableGraph.clips.Add((clip, playable, bound));
                    }
                }
            }
            state = PlayState.Playing;
        }

        public void Stop()
        {
            foreach (var (_, playable, _) in playableGraph.clips) Pause(playable);
            playableGraph.valid = false;
            state = PlayState.Paused;
            time = 0;
        }

        // Time holds at the timeline's end; a clip plays while its [start, end) holds the time.
        internal void Advance(float deltaTime)
        {
            if (state != PlayState.Playing) return;
            time = Math.Min(time + deltaTime, duration);
            foreach (var (clip, playable, playerData) in playableGraph.clips)
            {
                playable.time = time - clip.start;
                if (playable.time < 0 || playable.time >= clip.duration)
                {
                    Pause(playable);
                    continue;
                }
                if (!playable.playing) playable.behaviour.OnBehaviourPlay(playable, default);
                playable.playing = true;
                playable.behaviour.PrepareFrame(playable, default);
                playable.behaviour.ProcessFrame(playable, default, playerData);
            }
        }

        static void Pause(Playable playable)
        {
            if (playable.playing) playable.behaviour.OnBehaviourPause(playable, default);
            playable.playing = false;
        }
    }
}

namespace UnityEngine.Animations
{
    public class AnimationPlayableOutput : PlayableOutput
    {
        Animator target;

        /// <summary>
        /// The stub ignores the name, which Unity's output keeps.
        /// </summary>
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            var output = new AnimationPlayableOutput { graph = graph, target = target };
            graph.outputs.Add(output);
            return output;
        }

        public Animator GetTarget() => target;
        public void SetTarget(Animator value) => target = value;
    }
}

namespace UnityEngine.Timeline
{
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type type) { }
    }

    public class TimelineAsset : ScriptableObject
    {
        internal readonly List<TrackAsset> tracks = new();

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            var track = new T();
            tracks.Add(track);
            return track;
        }
    }

    public class TrackAsset : ScriptableObject
    {
        internal readonly List<TimelineClip> clips = new();

        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            var clip = new TimelineClip { asset = new T() };
            clips.Add(clip);
            return clip;
        }
    }

    public class PlayableTrack : TrackAsset { }

    public class AnimationTrack : TrackAsset { }

    public class TimelineClip
    {
        public double start, duration;
        public PlayableAsset asset;
    }
}
