/*
 * Writes the clip's progress into the bound Renderer's material as _Progress each frame. The value
 * counts up when _grow is set and down otherwise.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    public class SkillIndicateBehaviour : PlayableBehaviour
    {
        public bool _grow;

        // processFrame传的playerData是对应绑定的Component
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            Renderer indicateRenderer = playerData as Renderer;
            if (indicateRenderer == null) return;
            // Renderer.material gives this renderer its own material instance, so other renderers
            // sharing the asset are not changed.
            Material material = indicateRenderer.material;

            double totalTime = playable.GetDuration();
            double inTime = playable.GetTime();

            // 控制进度0~1的百分比
            var normalizedTime = inTime / totalTime;
            // Example: duration 2 and time 0.5 give 0.25, or 0.75 when not growing.
            if (!_grow) normalizedTime = 1-normalizedTime;
            
            material.SetFloat("_Progress", (float)normalizedTime);
        }
    }
}
