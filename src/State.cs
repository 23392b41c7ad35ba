/// <summary>
/// Base state whose Enter, Execute and Exit hooks each return true.
/// </summary>
public class State<T>
{
	public State()
	{ 
	}
	
	public virtual bool Enter(T t)
	{
		return true;
	}
	
	public virtual bool Execute(T t)
	{
		return true;	
	}
	
	public virtual bool Exit(T t)
	{	
		return true;
	}
}
