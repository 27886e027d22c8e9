/*
 * Brings up the Facebook SDK on Awake unless it is already up; its init and hide callbacks only
 * write to the log.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LormeTix.Services
{
    public class FacebookController : MonoBehaviour
    {
        void Awake()
        {

            if (!Facebook.Unity.FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                // Already initialized, signal an app activation App Event
                Facebook.Unity.FB.ActivateApp();
            }
        }

        private void InitCallback()
        {
            Debug.Log("OnInitComplete");
        }

        /// <summary>
        /// Receives whether the game is shown when the SDK hides or shows Unity; this handler does
        /// not use the value.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            Debug.Log("OnHideUnity");
        }
    }
}
