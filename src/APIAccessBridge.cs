/*
 * Returns the fixed Android hash key name and the Android OS path segment.
 */
using UnityEngine;

public class APIAccessBridge
{
	public static string GetHashName()
	{
		return "hashAndroid";
	}
	public static string GetOsPath()
	{
		return "android";
	}
	
}
