/*
 * Forwards tap events to targetGameObject through SendMessage, always passing longTapSendParam.
 * The long-tap message is sent once per press, guarded by tapFlag, until OnRelease sends the
 * release message and clears the flag; the tap message is sent on every OnTap whenever its name is
 * set.
 */
using UnityEngine;


public class objectLongTapEvent : MonoBehaviour
{
	[SerializeField]
	private string longTapFunctionName = string.Empty;

	[SerializeField]
	private string releaseTapFunctionName = string.Empty;

	[SerializeField]
	private string tapFunctionName = string.Empty;

	[SerializeField]
	public GameObject targetGameObject;

	[SerializeField]
	public string longTapSendParam;


	private float lastTap;
	private bool tapFlag = false;

	public void OnTap ()
	{
		if(false == tapFlag)
		{
			targetGameObject.SendMessage( longTapFunctionName, longTapSendParam ) ;
			tapFlag = true;
		}
		if( tapFunctionName != null && false == tapFunctionName.Equals(string.Empty) )
		{
			targetGameObject.SendMessage( tapFunctionName, longTapSendParam ) ;
		}
	}

	public void OnRelease ()
	{
		if( true == tapFlag )
		{
			targetGameObject.SendMessage( releaseTapFunctionName, longTapSendParam ) ;
			tapFlag = false;
		}
		
		Debug.Log("OnRelease=======" + longTapSendParam);
	}
	
	public void OnDragOut ()
	{
		Debug.Log("OnDragOut=======" + longTapSendParam);
	}
	
	void Update ()
	{

	}
}
