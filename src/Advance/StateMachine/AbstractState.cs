/*
 * A state component driven by a container. StateUpdate accumulates time, OnStateStart resets that
 * timer, and IsReady gates entry.
 */
namespace Advance.StateMachine {
    public abstract class AbstractState : UnityEngine.MonoBehaviour {

        [UnityEngine.HideInInspector]
        public AbstractStateContainer MyContainer;
        protected float _duration;
        /// <summary>
        /// A disabled state refuses entry through IsReady and is skipped when the initial state is
        /// chosen.
        /// </summary>
        public bool IsEnabled = true;

        public float Duration {
            get {
                return _duration;
            }
        }

        public virtual void StateUpdate() {
            _duration += UnityEngine.Time.deltaTime;
        }

        public virtual bool IsReady() {
            return IsEnabled;
        }

        public virtual void OnStateStart(AbstractState lastState) {
            _duration = 0f;
        }

        public virtual void OnStateEnd(AbstractState nextState) {

        }
    }
}
