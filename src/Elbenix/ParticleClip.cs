using UnityEngine;

namespace Elbenix
{
    /// <summary>
    /// Base for pooled particle objects. Subclasses define Play and SetPause.
    /// </summary>
    public abstract class ParticleClip : MonoBehaviour
    {
        public float DieTime;

        protected float _Time;
        
        public GameObject Parent;

        /// <summary>
        /// Clears the lifetime and follow target, then plays again. Unity also calls Reset in the
        /// editor when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            _Time = 0f;
            Parent = null;
            Play();
        }

        public abstract void SetPause(bool isPause);

        public abstract void Play();

        public void Update()
        {
            //Check for Lifetime of this object while not paused. If Lifetime is 0, then this object wont be removed until Unspawn command is called.
            if (!ParticleManager.Instance.GetPause() && DieTime > 0)
            {
                //Increase Time.
                if (_Time < DieTime)
                {
                    // Uses scaled game time and only advances while the manager is not paused.
                    _Time += Time.deltaTime;
                }
                else
                {
                    //Remove Conditon.
                    ParticleManager.Instance.UnspawnParticle(this.gameObject);
                } 
            }

            // Copies the parent's position only, not its rotation.
            if (Parent != null)
            {
                transform.position = Parent.transform.position;
            }
        }
    }

    public static class ParticleManagerExtensions
    {
        public static void UnspawnParticle(this GameObject gameObject)
        {
            ParticleManager.Instance.UnspawnParticle(gameObject);
        }
    }
}
