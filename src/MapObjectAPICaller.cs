/*
 * Carries one APIAgent request: APIAgent receives the names Success and Fail, and whichever runs
 * calls its delegate and then destroys this component.
 */
using UnityEngine;

public class MapObjectAPICaller : MonoBehaviour
{
	private System.Action success;
	private System.Action fail;
	public void MapObjectAPIAccess(APIAccessId.ID id, APIAccessParameter accessParameter, System.Action _success, System.Action _fail)
	{
		success = _success;
		fail = _fail;	
		APIAgent.Instance.Access(id, this , "Success", "Fail", accessParameter, false);
	}
	
	void Success()
	{
		if(success != null) success();

		Destroy(this);
	}
	
	void Fail()
	{	
		if(fail != null) fail();

		Destroy(this);
	}
}
