/*
 * Holds the redirected animation output created at play time, so Fade can set its weight.
 */
using UnityEngine;
using UnityEngine.Animations;

namespace Undying
{

	public class PlayableDirectorAdditionalData : MonoBehaviour
	{
        public AnimationPlayableOutput Output;
	}

}
