// Stand-in for PlayMaker's PlayMakerFSM: the component that runs a state machine on its GameObject.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// A state machine owned by its GameObject, known here by the actions of its start state: on Start
/// it enters that state, which gives each action the machine and runs its OnEnter, in order.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    public List<FsmStateAction> StartStateActions = new List<FsmStateAction>();

    public Fsm Fsm { get; private set; }

    private void Start()
    {
        Fsm = new Fsm(gameObject);
        foreach (FsmStateAction action in StartStateActions)
        {
            action.Fsm = Fsm;
            action.OnEnter();
        }
    }
}
