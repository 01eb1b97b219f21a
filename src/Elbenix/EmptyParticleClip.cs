using UnityEngine;
namespace Elbenix
{
    //Exist for making dummy particle object for back pooling and easy to plan out your particle loading.
    public class EmptyParticleClip : ParticleClip
    {
        public void Start()
        {
        }

        /// <summary>
        /// Left empty so the clip can be pooled and timed with nothing to play.
        /// </summary>
        public override void Play()
        {
        }

        public override void SetPause(bool isPause)
        {
        }
    }
}
