using UnityEngine;
using UnityEngine.Timeline;

namespace Undying
{
    // 给Track的Master Track设置绑定类型
    [TrackBindingType(typeof(Renderer))]
    // 设置Track的子Clip Track类型
    [TrackClipType(typeof(SkillIndicateAsset))]
    public class SkillIndicateTrack : PlayableTrack
    {
        
    }
}
