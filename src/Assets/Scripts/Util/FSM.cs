/*
 * Runs one FSMState at a time. The first state added becomes the pending state, and SetTransition
 * picks a pending state through the current state's transition table. UpdateState ends the old
 * state, begins the pending one and then updates whichever is current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Norvemex {
    public class FSM : MonoBehaviour {

        private FSMState currentState;
        private FSMState nextState;
        public List<FSMState> states = new List<FSMState>();

        public void AddState(FSMState state) {
            if (!states.Contains(state)) {
                if (states.Count == 0) {
                    this.nextState = state;
                }
                states.Add(state);
            }
        }

        public void SetTransition(Transition trans) {
            if (currentState == null) {
                return;
            }
            nextState = currentState[trans];
        }

        public void UpdateState() {
            if (nextState != null) {
                if (currentState != null) {
                    currentState.EndState();
                }

                currentState = nextState;
                currentState.BeginState();
                nextState = null;
            }

            // Runs unconditionally, so a state must have been added before the first call.
            currentState.UpdateState();
        }
    }
}
