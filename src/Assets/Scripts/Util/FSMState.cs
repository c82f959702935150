/*
 * A state whose transitions and target states are kept in two parallel lists matched by index;
 * subclasses override the begin, end and update hooks, which do nothing here.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace Norvemex {
    public class FSMState : MonoBehaviour {
        public List<Transition> transitions;
        public List<FSMState> states;

        public FSMState this[Transition transit] {
            // An unknown transition gives index -1, so the states lookup throws.
            get { return states[transitions.FindIndex((t) => t == transit)]; }
        }

        public void AddTransition(Transition trans, FSMState state) {
            if (transitions.Contains(trans))
                throw new Exception("already exist transition.");
            transitions.Add(trans);
            states.Add(state);
        }

        public virtual void BeginState() {
            return;
        }

        public virtual void EndState() {
            return;
        }

        public virtual void UpdateState() {
            return;
        }
    }
}
