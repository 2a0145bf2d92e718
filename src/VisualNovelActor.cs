/*
 * Holds a character's named states, which are child VisualNovelActorState objects keyed by game
 * object name, and forwards actions to the current one. Init fills the lookup and selects the
 * starting State and Expression. ChangeState switches to another state and runs ExitState and
 * EnterState only when the state name changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisualNovelActor : MonoBehaviour 
{
    public string State;
    public string Expression;

    private string m_name;
    public string Name { get { return m_name; } }

    private Dictionary<string, VisualNovelActorState> m_actorStates;

    private VisualNovelActorState m_currentActorState;

    void Awake()
    {
        m_name = gameObject.name;
        m_actorStates = new Dictionary<string, VisualNovelActorState>();
    }

    public void Init()
    {
        VisualNovelActorState[] actorStates = GetComponentsInChildren<VisualNovelActorState>();
        foreach (VisualNovelActorState actorState in actorStates)
        {
            m_actorStates.Add(actorState.Name, actorState);
        }

        if (m_actorStates.ContainsKey(State))
        {
            m_currentActorState = m_actorStates[State];
            m_currentActorState.InitExpression(Expression);
        }
    }

    public bool ChangeState(string state, string expression)
    {
        bool chageExpressionResult = false;
        bool trigger = false;

        if (m_currentActorState != null)
        {
            if (m_currentActorState.Name != state)
            {
                m_currentActorState.RunAction("ExitState");
                trigger = true;
            }
        }

        // The current state is cleared first, so an unknown state name leaves the actor with no
        // current state and a false result.
        m_currentActorState = null;

        if (m_actorStates.ContainsKey(state))
        {
            m_currentActorState = m_actorStates[state];

            State = state;
            Expression = expression;
            // The result is true only when every element of the expression has a matching sprite
            // in the new state.
            chageExpressionResult = m_currentActorState.ChangeExpression(Expression);

            if (trigger)
            {
                m_currentActorState.RunAction("EnterState");
            }
        }

        return chageExpressionResult;
    }

    public void RunAction(string action)
    {
        m_currentActorState.RunAction(action);
    }
}
