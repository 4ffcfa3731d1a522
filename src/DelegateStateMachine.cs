/*
 * Keeps a table of states keyed by T, each with optional enter, update and exit actions, and runs
 * those actions as the current state changes. SetState exits the running state before entering the
 * new one. Update forwards to the running state each time it is called, and Clear empties the
 * table without running any exit action.
 */
using System;
using System.Collections.Generic;



public class DelegateStateMachine<T>
{

    public DelegateStateMachine()
    {
    }

    /// <summary>
    /// Keeps the last key given to SetState, even after Clear.
    /// </summary>
    public T CurrentState { get; private set; }

    private State mWookerState;
    private Dictionary<T, State> mStateTable = new Dictionary<T, State>();

    public void Add(T key)
    {
        // Add throws on a key already in the table.
        mStateTable.Add(key, new State());
    }

    public void Add(T key, Action enterAct)
    {
        mStateTable.Add(key, new State(enterAct));
    }

    public void Add(T key, Action enterAct, Action updateAct, Action exitAct)
    {
        mStateTable.Add(key, new State(enterAct, updateAct, exitAct));
    }

    public void SetState(T key)
    {
        if (mWookerState != null)
        {
            mWookerState.Exit();
        }

        Debug.Log("#=#=# SetState = " + key);
        CurrentState = key;
        // The key must have been added; an unknown key throws after the previous state has already
        // exited.
        mWookerState = mStateTable[key];
        mWookerState.Enter();
    }

    public void Update()
    {
        if (mWookerState == null)
            return;

        mWookerState.Update();
    }

    public void Clear()
    {
        mStateTable.Clear();
        mWookerState = null;
    }

    private class State
    {
        private readonly Action mEnterAct;
        private readonly Action mUpdateAct;
        private readonly Action mExitAct;

        public State(Action enterAct = null, Action updateAct = null, Action exitAct = null)
        {
            // Missing actions become no-ops, so Enter, Update and Exit run without null checks.
            mEnterAct = enterAct ?? (() => { });
            mUpdateAct = updateAct ?? (() => { });
            mExitAct = exitAct ?? (() => { });
        }
        
        public void Enter()
        {
            mEnterAct();
        }
        
        public void Update()
        {
            mUpdateAct();
        }
        
        public void Exit()
        {
            mExitAct();
        }
    }
}
