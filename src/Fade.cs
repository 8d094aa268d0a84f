/*
 * Fades a director's redirected animation output in or out by lerping its weight each frame, then
 * removes itself. A fade-out also stops the director. It needs PlayableDirectorAdditionalData on
 * the same object and is configured through SetUp right after being added.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    public class Fade : MonoBehaviour
	{
		PlayableDirector _director;
        PlayableDirectorAdditionalData _additionalData;
		float _timer;
		float _fadeTime;
		bool _fadeIn;

		float NormalizedTime
		{
			get
			{
				// With fadeTime 0, any positive timer divides to infinity, which clamps to 1 and
				// ends the fade on the first Update.
				return Mathf.Clamp01(_timer / _fadeTime);
			}
		}

		void Start()
		{
			_director = GetComponent<PlayableDirector>();
            _additionalData = GetComponent<PlayableDirectorAdditionalData>();
            // Destroy is deferred, so Update checks for the missing data itself.
            if (_additionalData == null) Destroy(this);
		}

		public void SetUp(float fadeTime, bool fadeIn)
		{
			_fadeTime = fadeTime;
			_timer = 0;
			_fadeIn = fadeIn;
		}

		void Update()
		{
			if (_additionalData == null) return;

			_timer += Time.deltaTime;

			if(_additionalData.Output.IsOutputValid())
			{
				// Example fade-in with fadeTime 0.5 and timer 0.25: normalized 0.5 gives weight
				// 0.5.
				_additionalData.Output.SetWeight(GetTargetWeight(NormalizedTime));
			}
			
			// The fade also ends when the timeline reaches its end, even partway through.
			if (NormalizedTime >= 1 || _director.time >= _director.duration)
			{
				if (!_fadeIn)
				{
					_director.Stop();
				}
				Destroy(this);
			}
		}

		float GetTargetWeight(float normalizedTime)
		{
			float from;
			float to;

			if (_fadeIn)
			{
				from = 0;
				to = 1;
			}
			else
			{
				from = 1;
				to = 0;
			}

			return Mathf.Lerp(from, to, normalizedTime);
		}
	}
}
