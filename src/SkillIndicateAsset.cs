/*
 * Clip asset for the skill indicator track. Each playable it creates gets a behaviour carrying
 * this clip's _grow setting.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    public class SkillIndicateAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {

            var playable = ScriptPlayable<SkillIndicateBehaviour>.Create(graph);
            // 序列化asset的参数传组behaviour
            playable.GetBehaviour()._grow = _grow;
            return playable;
        }

        public bool _grow = true;
    }
}
