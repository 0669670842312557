/*
 * Fades the Milky Way's nebula clouds and galactic-center starfield between their starting
 * brightness and zero, using a coroutine. FadeOut and FadeIn check two flags, so only one fade
 * runs at a time and each direction runs only from the opposite state. Durations come from the
 * main camera's travel time. Fade-out uses 30 percent of it, and fade-in waits briefly and then
 * uses the remainder. The object is deactivated after fading out and reactivated before fading in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class FadeMilkyWay : MonoBehaviour
    {
        private SgtNebulaStarfield _Clouds;
        private SgtEllipticalStarfield _Ellipse;
        /// <summary>
        /// Brightness values captured in Start; they are the full-visibility targets for every
        /// fade.
        /// </summary>
        private float _InitialCloudAlpha;
        private float _InitialEllipseAlpha;
        [SerializeField]
        private float _InitialFadeTime = 3f;
        private float _FadeTime = 3f;
        private float _FadeOutMultiplier = 0.3f;
        private float _FadeInDelay = 0.3f;
        /// <summary>
        /// _IsFading blocks overlapping fades, and _Faded records which direction ran last.
        /// </summary>
        private bool _IsFading;
        private bool _Faded;

        // Use this for initialization
        void Start()
        {
            _Clouds = transform.Find("MilkyWay Clouds").GetComponent<SgtNebulaStarfield>();
            _InitialCloudAlpha = _Clouds.Brightness;

            _Ellipse = transform.Find("Galactic Center").GetComponent<SgtEllipticalStarfield>();
            _InitialEllipseAlpha = _Ellipse.Brightness;

            _InitialFadeTime = Camera.main.gameObject.GetComponent<CameraController>().TravelTime;
        }

        public void FadeOut()
        {
            if(!_IsFading && !_Faded)
            {
                _IsFading = true;
                _Faded = true;
                // With a TravelTime of 3, fade-out lasts 3 × 0.3 = 0.9 seconds.
                _FadeTime = _InitialFadeTime * _FadeOutMultiplier;
                StartCoroutine(Fade(true));
            }
        }

        public void FadeIn()
        {
            if(!_IsFading && _Faded)
            {
                // The object is inactive after a fade-out, and it must be active before it can
                // start a coroutine.
                gameObject.SetActive(true);
                _IsFading = true;
                _Faded = false;
                _FadeTime = _InitialFadeTime;
                StartCoroutine(Fade(false));
            }
        }

        IEnumerator Fade(bool fadeOut)
        {
            float lElapsedTime = 0.0f;
            float lStartCloudAlphaValue;
            float lStartEllipseAlphaValue;

            if(fadeOut)
            {
                lStartCloudAlphaValue = _InitialCloudAlpha;
                lStartEllipseAlphaValue = _InitialEllipseAlpha;
            }
            else
            {
                lStartCloudAlphaValue = 0.0f;
                lStartEllipseAlphaValue = 0.0f;
                yield return new WaitForSeconds(_FadeInDelay);
                // With a TravelTime of 3, fade-in waits 0.3 s and then runs over 3 − 1.3 = 1.7 s.
                _FadeTime -= (_FadeInDelay + 1.0f);
            }

            // Fade-out goes from the initial value to 0, and fade-in goes from 0 to the initial
            // value.
            float lEndCloudAlphaValue = _InitialCloudAlpha - lStartCloudAlphaValue;
            float lEndEllipseAlphaValue = _InitialEllipseAlpha - lStartEllipseAlphaValue;

            while(lElapsedTime <= _FadeTime)
            {
                lElapsedTime += Time.deltaTime;
                // Lerp clamps t at 1, so the final step, which can overshoot _FadeTime, lands
                // exactly on the end value.
                _Clouds.Brightness = Mathf.Lerp(lStartCloudAlphaValue, lEndCloudAlphaValue, lElapsedTime / _FadeTime);
                _Ellipse.Brightness = Mathf.Lerp(lStartEllipseAlphaValue, lEndEllipseAlphaValue, lElapsedTime / _FadeTime);
                yield return null;
            }

            // Stays active only after a fade-in, whose start value was zero.
            gameObject.SetActive((lStartCloudAlphaValue == 0.0f));
            _IsFading = false;
        }
    }
}
