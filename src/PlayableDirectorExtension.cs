/*
 * Extension methods that replay a PlayableDirector with its animation moved onto a separate output
 * whose weight can be faded, and that start such fades by attaching a Fade component.
 * PlayWithRedirectOutput must run first so that PlayableDirectorAdditionalData holds the output
 * that Fade drives.
 */
using System;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Ludiq;

namespace Undying
{
    public static class PlayableDirectorExtension
    {
        public static void PlayWithRedirectOutput(this PlayableDirector director)
        {
            var additionalData = director.GetComponent<PlayableDirectorAdditionalData>();
            // Stopping first and rewinding makes Play build a new graph from time 0 whose
            // animation output is still the director's own.
            director.Stop();
            director.time = 0;
            director.Play();
            // The component is added once per object; each call redirects the output of the
            // graph that Play just built.
            if (additionalData == null)
                additionalData = director.gameObject.AddComponent<PlayableDirectorAdditionalData>();
            if (director.playableGraph.IsValid())
            {
                // Only the first animation output is redirected; the cast turns the generic output
                // back into an animation output.
                var output = (AnimationPlayableOutput) director.playableGraph.GetOutputByType<AnimationPlayableOutput>(0);
                if (output.IsOutputValid() && output.GetTarget() != null)
                {
                    // The new output targets the same Animator, so the animation still reaches it
                    // after the original output is emptied.
                    additionalData.Output = AnimationPlayableOutput.Create(director.playableGraph, "fake", output.GetTarget());

                    var source = output.GetSourcePlayable();
                    int outputPort = output.GetSourceOutputPort();

                    // Clearing the original's source and target leaves the new output carrying
                    // this animation, so its weight alone sets the blend.
                    output.SetSourcePlayable(Playable.Null);
                    additionalData.Output.SetSourcePlayable(source, outputPort);
                    additionalData.Output.SetWeight(1);
                    output.SetTarget(null);
                }
            }
        }
        public static void FadeEnter(this PlayableDirector director, float fadeTime)
        {
            // Fade-in is skipped unless the director is playing; any running fade is replaced by
            // the new one.
            if (director.state != PlayState.Playing) return;
            var fade = director.GetComponent<Fade>();
            if (fade != null) UnityEngine.Object.Destroy(fade);
            director.AddComponent<Fade>().SetUp(fadeTime, true);
        }

        /// <summary>
        /// Unlike FadeEnter, this runs in any play state; when the fade completes, Fade stops the
        /// director.
        /// </summary>
        public static void FadeExit(this PlayableDirector director, float fadeTime)
        {
            var fade = director.GetComponent<Fade>();
            if (fade != null) UnityEngine.Object.Destroy(fade);
            director.AddComponent<Fade>().SetUp(fadeTime, false);
        }
    }

}
