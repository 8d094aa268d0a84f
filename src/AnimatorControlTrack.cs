/*
 * Timeline track that binds an Animator and holds AnimatorControlAsset clips.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace Undying
{
    [TrackBindingType(typeof(Animator))]
    [TrackClipType(typeof(AnimatorControlAsset))]
    public class AnimatorControlTrack : TrackAsset
    {
    }
}
