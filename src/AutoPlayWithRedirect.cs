/*
 * When the object starts, plays its PlayableDirector with the animation output redirected so it
 * can be faded.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Undying
{
    public class AutoPlayWithRedirect : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<PlayableDirector>().PlayWithRedirectOutput();
        }
    }
}
