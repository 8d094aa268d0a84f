/*
 * Drives an Animator layer from a Timeline clip. While the clip plays, the layer weight is 1 and a
 * float parameter follows the clip's progress from 0 to 1. When the clip pauses or ends, the
 * weight returns to 0. The Animator is taken from the track binding in each ProcessFrame and kept
 * for the pause callback.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    public class AnimatorControlBehaviour : PlayableBehaviour
    {
        public int layerIndex;

        public string motionTimeParamName;

        /// <summary>
        /// Local clip time at the first processed frame; progress is measured from this point, not
        /// from zero.
        /// </summary>
        private double _clipStartTime;

        private Animator _animator;

        /// <summary>
        /// Reset on play and pause so the next ProcessFrame takes a new start time and raises the
        /// layer weight again.
        /// </summary>
        private bool _firstFramePlayed;

        public override void OnGraphStart(Playable playable)
        {
        }

        public override void OnGraphStop(Playable playable)
        {
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            _firstFramePlayed = false;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            _firstFramePlayed = false;

            // Skips the reset when ProcessFrame never received an Animator, for example when the
            // track is unbound.
            if (_animator == null) return;
            _animator.SetLayerWeight(layerIndex, 0);

            //设置Layer Weight 为 0
            Debug.Log("设置Layer Weight 为 0");
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            _animator = playerData as Animator;
            if (_animator == null) return;

            if(!_firstFramePlayed)
            {
                _clipStartTime = playable.GetTime();
                //设置Layer Weight 为 1
                _animator.SetLayerWeight(layerIndex, 1);
                Debug.Log("设置Layer Weight 为 1");
                _firstFramePlayed = true;
            }

            // Example: duration 2 and a first frame at local time 0, so at time 0.5 the ratio is
            // 0.5 / 2 = 0.25. Entering the clip at 1.0 instead makes the ratio start from 0 there.
            float ratio = (float) ((playable.GetTime() - _clipStartTime) / playable.GetDuration());
            //设置 motionTimeParamName 为 ratio
            _animator.SetFloat(motionTimeParamName, ratio);
        }
    }
}
