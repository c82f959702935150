namespace Norvemex {
    // Transitions between FSMStates; no state machine of the game names one yet.
    public enum Transition {
    }
}
