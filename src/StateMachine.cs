/// <summary>
/// Runs one State&lt;T&gt; for an owner through the Enter, Execute and Exit stages, calling one
/// stage per UpdateState. A stage advances only when its hook returns false and did not switch the
/// state during the call; returning true repeats that stage on the next update. Exit loops back to
/// Enter, so a state cycles until it is replaced. SetState ignores the current state, while
/// ResetState restarts even the same state from Enter.
/// </summary>
public class StateMachine<T>
{
    // for enter, execute, exit
    protected enum ID { Enter, Execute, Exit, NULL };
    protected ID m_stage;

    //记录运行状态机的实体
    protected T m_owner;
    protected State<T> m_CurrentState;
    protected State<T> m_PreviousState;

    public StateMachine(T owner)
    {
    	m_owner = owner;   
    	m_CurrentState = null; 
    	m_PreviousState = null;
		// No stage runs until a state is set, since the NULL stage does nothing in UpdateState.
		m_stage = ID.NULL;	
    }
    
    public T Owner
    {
    	get
    	{
    		return m_owner;	
    	}
    }
    
    //更改状态，其实就是i开始初始化m_CurrentState
    public void SetState(State<T> new_state)
    {
    	if(m_CurrentState == new_state)
    		return;
    	
    	m_PreviousState = m_CurrentState;
    	m_CurrentState = new_state;
    	m_stage = ID.Enter;
    }
    
    public void ResetState(State<T> new_state)
    {
    	m_PreviousState = m_CurrentState;
    	m_CurrentState = new_state;
    	m_stage = ID.Enter;	// 重新设置状态也要调用先调用Entry方法
    }
    
    //执行状态机，要放入update里面调用
    public void UpdateState()
    {
    	State<T> temState = m_CurrentState;
    	switch(m_stage)
    	{
    	case ID.Enter:
			{
    			bool result = m_CurrentState.Enter(m_owner);
    			if(!result && temState == m_CurrentState)//是否被打断
					m_stage = ID.Execute;
			}
    		break;

    	case ID.Execute:
			{
    			bool result = m_CurrentState.Execute(m_owner);
    			if(!result && temState == m_CurrentState)//是否被打断
    				m_stage = ID.Exit;
			}
    		break;
    		
    	case ID.Exit:
			{
    			bool result = m_CurrentState.Exit(m_owner);
    			if(!result && temState == m_CurrentState)//是否被打断
    				m_stage = ID.Enter;
			}
    		break;
    		
    	case ID.NULL:
            break;
    	}
    }
    
    public State<T> GetCurrentState()
    {
    	return m_CurrentState;
    }
    
    public State<T> GetPreviousState()
    {
    	return m_PreviousState;	
    }
    
    public void RevertToPreviousState()
    {
    	this.SetState(m_PreviousState);
    }
    
    public bool IsState(State<T> state)
    {
    	return (m_CurrentState == state ? true : false);
    }
}
