// Stand-in for the Unity engine, which can't be had here: the components that the game's scripts use,
// with only the members that they call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState : Object
    {
        public AnimationClip clip;
        public bool enabled;
        public float time;
        public float speed = 1f;

        public float length => this.clip.length;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] => this.states.Find(s => s.name == name);

        public bool isPlaying => this.states.Exists(s => s.enabled);

        public void AddClip(AnimationClip clip, string newName)
        {
            this.states.Add(new AnimationState { clip = clip, name = newName });
        }

        // plays the state from where it stands, stopping the others
        public void Play(string animation)
        {
            this.states.ForEach(s => s.enabled = s.name == animation);
        }

        /// <summary>
        /// Switches at once with no blend here; Unity's CrossFade blends over a default of 0.3
        /// seconds.
        /// </summary>
        public void CrossFade(string animation)
        {
            this.Play(animation);
        }

        public void Stop()
        {
            this.states.ForEach(s => { s.enabled = false; s.time = 0; });
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in this.states.FindAll(s => s.enabled))
            {
                state.time += deltaTime * state.speed;
                if (state.time >= state.length)
                {
                    state.enabled = false;
                    state.time = 0;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.states.GetEnumerator();
        }
    }

    public class ParticleEmitter : Behaviour
    {
        public float minEmission;
        public float maxEmission;
    }

    public class AudioClip : Object
    {
    }

    // plays its clip until stopped
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The delay is ignored here and playing starts at once, whereas Unity waits that many
        /// samples; also, unlike Unity, a non-looping source here never stops by itself at the
        /// clip's end.
        /// </summary>
        public void Play(ulong delay = 0)
        {
            this.isPlaying = true;
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }
}
