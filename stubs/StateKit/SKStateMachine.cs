// Stand-in for Prime31 StateKit: a state machine that holds one state of each type and runs the current one.
using System;
using System.Collections.Generic;

namespace Prime31.StateKit
{
    public sealed class SKStateMachine<T>
    {
        public event Action onStateChanged;

        public SKState<T> currentState { get; private set; }
        public SKState<T> previousState { get; private set; }
        public float elapsedTimeInState { get; private set; }

        readonly T _context;
        readonly Dictionary<Type, SKState<T>> _states = new Dictionary<Type, SKState<T>>();

        public SKStateMachine(T context, SKState<T> initialState)
        {
            _context = context;
            addState(initialState);
            currentState = initialState;
            currentState.begin();
        }

        public void addState(SKState<T> state)
        {
            state.setMachineAndContext(this, _context);
            _states[state.GetType()] = state;
        }

        public void update(float deltaTime)
        {
            elapsedTimeInState += deltaTime;
            currentState.reason();
            currentState.update(deltaTime);
        }

        /// <summary>Ends the current state and begins the state of type R, which it returns; nothing happens when R is
        /// current. A state may change state again in its begin.</summary>
        public R changeState<R>() where R : SKState<T>
        {
            var newType = typeof(R);
            if (currentState.GetType() == newType) return (R)currentState;
            SKState<T> next;
            if (!_states.TryGetValue(newType, out next))
                throw new InvalidOperationException(GetType() + ": state " + newType + " does not exist. Did you forget to add it by calling addState?");
            currentState.end();
            previousState = currentState;
            currentState = next;
            currentState.begin();
            elapsedTimeInState = 0f;
            if (onStateChanged != null) onStateChanged();
            return (R)next;
        }
    }
}
