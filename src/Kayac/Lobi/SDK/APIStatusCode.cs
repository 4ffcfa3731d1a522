/*
 * Result codes for the SDK's API calls: zero means success, and the 100 series marks failures.
 */
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public enum APIStatusCode
	{
		Success = 0,
		NetworkError = 100,
		ResponseError = 101,
		FatalError = 102,
	}
}
