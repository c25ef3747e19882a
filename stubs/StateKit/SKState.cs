// Stand-in for Prime31 StateKit: a state of a state machine over a context object.
namespace Prime31.StateKit
{
    public abstract class SKState<T>
    {
        protected SKStateMachine<T> _machine;
        protected T _context;

        internal void setMachineAndContext(SKStateMachine<T> machine, T context)
        {
            _machine = machine;
            _context = context;
            onInitialized();
        }

        /// <summary>Called once, when the state joins its machine.</summary>
        public virtual void onInitialized() { }

        public virtual void begin() { }

        /// <summary>Called before update, to change state when a condition holds.</summary>
        public virtual void reason() { }

        public abstract void update(float deltaTime);

        public virtual void end() { }
    }
}
