/*
 * Payload sent through SendMessage; it pairs an API ID with its request result.
 */
using UnityEngine;

public class APIAccessCallbackArgument : UnityEngine.Object
{
	public APIAccessId.ID m_nId;
	public APIRequestResult m_oResult;
	public APIAccessCallbackArgument(APIAccessId.ID id,APIRequestResult result)
	{
		m_nId = id;
		m_oResult = result;
	}
}
