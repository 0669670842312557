/*
 * Gives answer feedback through the AudioSource on this object and an animated status label. A
 * correct answer plays a random clip and sets the label Animator's integer AnswerStage to one of
 * 0..5 with a random phrase. It then starts FireParticles, which plays the coin particles and
 * clears the label after AnimationTime seconds. A wrong answer uses AnswerStage -1 and a fixed red
 * message. Each new message first stops any animation coroutine still running and resets the
 * label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class SuccessDisplay : MonoBehaviour
    {
        public float AnimationTime = 3.0f;
        public ParticleSystem CoinAnimation;
        public List<AudioClip> CorrectAudio;
        public AudioClip IncorrectAudio;
        public bool UsePhrases = true;
        public UILabel StatusLabel;
        public string[] SuccessPhrases;

        /// <summary>
        /// Only the count of its names is used, which gives six AnswerStage values, 0..5.
        /// </summary>
        private enum AnimationType
        {
            ScrollAndFade,   //0
            ScaleSpin,   //1
            Bounce,  //2
            JumpAndLand, //3
            JumpAndSquash,   //4
            InsideOutAndSquash   //5
        }


        private Vector3 _DisplayLabelOrigPosition;
        private Animator _MessageAnimator;
        private IEnumerator _RunningAnimation;
        /// <summary>
        /// Set while FireParticles runs; DisplayRandomMessage checks it to stop the previous run.
        /// </summary>
        private bool _StillRunning;

        void Start()
        {
            _MessageAnimator = StatusLabel.GetComponent<Animator>();
            // Remembered so that Reset can put the label back after an animation moves it.
            _DisplayLabelOrigPosition = StatusLabel.transform.position;
        }

        public void PlayCorrectAnswerSound()
        {
            if(CorrectAudio != null)
            {
                // Integer Random.Range excludes Count, so any clip index from 0 to Count-1 can
                // come up.
                int lNoiseNumber = Random.Range(0, CorrectAudio.Count);
                GetComponent<AudioSource>().clip = CorrectAudio[lNoiseNumber];
                GetComponent<AudioSource>().Play();
            }
        }

        public void PlayerIncorrectAnswerSound()
        {
            GetComponent<AudioSource>().clip = IncorrectAudio;
            GetComponent<AudioSource>().Play();
        }

        public void DisplayRandomMessage(bool questionsCorrect)
        {
            if (_StillRunning && _RunningAnimation != null)
            {
                StopCoroutine(_RunningAnimation);
                Reset();
            }
            
            if (questionsCorrect)
            {
                _MessageAnimator.StopPlayback();
                if (UsePhrases)
                {
                    int lMessageNumber = Random.Range(0, System.Enum.GetNames(typeof(AnimationType)).Length);
                    StatusLabel.color = Color.green;
                    // Setting AnswerStage to its current value would not change state, so the
                    // current state is replayed from time 0 instead.
                    if (_MessageAnimator.GetInteger("AnswerStage") == lMessageNumber)
                    {
                        _MessageAnimator.Play(_MessageAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash, -1, 0.0f);
                    }
                    else
                    {
                        _MessageAnimator.SetInteger("AnswerStage", lMessageNumber);
                    }
                    StatusLabel.text = SuccessPhrases[Random.Range(0, SuccessPhrases.Length)];
                }

                _RunningAnimation = FireParticles();
                StartCoroutine(_RunningAnimation);
            }
            else
            {
                _MessageAnimator.StopPlayback();
                if (UsePhrases)
                {
                    StatusLabel.color = Color.red;
                    StatusLabel.text = "Sorry, that is incorrect";
                    // The same replay rule applies to the wrong-answer stage, -1.
                    if (_MessageAnimator.GetInteger("AnswerStage") == -1)
                    {

                        _MessageAnimator.Play(_MessageAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash, -1, 0.0f);
                    }
                    else
                    {
                        _MessageAnimator.SetInteger("AnswerStage", -1);
                    }
                }
            }
        }

        public void Reset()
        {
            StatusLabel.text = string.Empty;
            StatusLabel.transform.position = _DisplayLabelOrigPosition;
        }

        IEnumerator FireParticles()
        {
            _StillRunning = true;
            CoinAnimation.gameObject.SetActive(true);
            CoinAnimation.Play();
            float lElapsedTime = Time.time;
            float lExplosionTime = Time.time;
            // The loop ends after AnimationTime seconds of scaled time, 3 s with the default, and
            // then the label is cleared.
            while (Time.time - lElapsedTime < AnimationTime && _StillRunning)
            {
                if (Time.time - lExplosionTime > 0.0f)
                {
                    lExplosionTime += AnimationTime;
                }
                yield return null;

            }
            _StillRunning = false;
            Reset();
        }
    }
}
