/*
 * Turns the queued analytics entries into a friend-invite analytics request and then clears the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIAccessForAnarize  {

	private enum ACTION_TYPE
	{
		ANARIZE_INVITE = 1,
	}

	public static void setRequestOnline_FRIEND_INVITE(APIRequest request, APIAccessParameter param)
	{
		// With an empty queue nothing is added and no request ID is registered.
		if( AnalyzeQueue.GetInstance().Count() > 0 )
		{
			request.AddRequestParam("actionType" , (int)ACTION_TYPE.ANARIZE_INVITE );

			Dictionary< string , string > stack = AnalyzeQueue.GetInstance().GetStack();

			Dictionary< string, Dictionary< string, string > > dataParam = new Dictionary< string, Dictionary< string, string > >();

			foreach( KeyValuePair<string, string> elem in stack )
			{
				Dictionary< string, string > variableParams = new Dictionary<string, string>();

				// Each value holds key=value pairs joined by '-'. For example "a=1-b=2" becomes
				// {a:1, b:2}. Parts without '=' are skipped, text after a second '=' is dropped,
				// and a repeated key within one value throws from Dictionary.Add.
				string[] keyValueList = elem.Value.Split( '-' );
				for( int loop = 0 ; loop < keyValueList.Length ; ++loop )
				{
					string[] valueParam = keyValueList[loop].Split('=');
					if(valueParam.Length >= 2)
					{
						variableParams.Add (valueParam[0], valueParam[1]);
					}
				}

				dataParam.Add( elem.Key , variableParams );
			}

			request.AddRequestParam< string, string, string >( "data" , dataParam );

			// The queue is cleared only after its contents are copied into the request, so entries
			// are sent once.
			AnalyzeQueue.GetInstance().Clear();

			//オンライン系の処理なのでキャッシュ化しない
			request.SetRequestId(APIRequest.REQUEST_ID.ANARIZE_FRIEND_INVITE,false);
		}
	}
}
