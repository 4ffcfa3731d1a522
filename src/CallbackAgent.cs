/*
 * Holds a success and a failure callback; each is cleared right after it runs, so it fires once
 * per assignment.
 */
using UnityEngine; 

public class CallbackAgent : MonoBehaviour {
	
	public System.Action SuccessCB = null;
	public System.Action FailCB = null;
	
	private void Success()
	{
		if (SuccessCB != null)
		{
			SuccessCB();
			SuccessCB = null;
		}
		
	}
	
	private void Fail()
	{
		if (FailCB != null)
		{
			FailCB();
			FailCB = null;
		}
	}
}
