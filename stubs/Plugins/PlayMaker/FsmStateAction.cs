// Stand-in for PlayMaker's state actions (FsmStateAction, Fsm, FsmOwnerDefault): an action runs against its state machine's owner.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>The GameObject an action works on: the given one, or the state machine's owner when none is given.</summary>
    public class FsmOwnerDefault
    {
        public GameObject GameObject;
    }

    /// <summary>A state machine, known here by the GameObject that owns it.</summary>
    public class Fsm
    {
        public GameObject Owner { get; }

        public Fsm(GameObject owner)
        {
            Owner = owner;
        }

        /// <summary>The GameObject an FsmOwnerDefault stands for; null when there is no FsmOwnerDefault.</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.GameObject != null ? ownerDefault.GameObject : Owner;
        }
    }

    /// <summary>One action of a state: Reset when set up, OnEnter when the state is entered, Finish when done.</summary>
    public abstract class FsmStateAction
    {
        /// <summary>The state machine running this action.</summary>
        public Fsm Fsm { get; set; }

        /// <summary>True once the action has called Finish.</summary>
        public bool Finished { get; private set; }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
