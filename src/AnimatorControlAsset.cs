/*
 * Timeline clip asset that stores an Animator layer index and a float parameter name. Each time
 * the graph builds this clip's playable, it hands both values to a new AnimatorControlBehaviour.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    [System.Serializable]
    public class AnimatorControlAsset : PlayableAsset
    {
        [SerializeField]
        private int layerIndex;

        [SerializeField]
        private string motionTimeParamName;


        /// <summary>
        /// The values are copied onto the new behaviour, so later edits to the asset only affect
        /// graphs created after the edit.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            ScriptPlayable<AnimatorControlBehaviour> playable = ScriptPlayable<AnimatorControlBehaviour>.Create(graph);

            AnimatorControlBehaviour bh = playable.GetBehaviour();
            bh.layerIndex = layerIndex;
            bh.motionTimeParamName = motionTimeParamName;
            return playable;
        }
    }
}
