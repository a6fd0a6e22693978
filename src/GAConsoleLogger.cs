/*
 * Writes Google Analytics logger messages to the Unity console, tagging request URLs with start,
 * success or failed.
 */
using UnityEngine;

public class GAConsoleLogger : IGALogger
{
	public void log( string data )
	{
		Debug.Log( data );
	}

	public void logStartRequest( string url )
	{
		Debug.Log( "[start] " + url );
	}
	
	public void logSuccessfulRequest( string url )
	{
		Debug.Log( "[success] " + url );
	}
	
	public void logFailedRequest( string url, string error )
	{
		Debug.Log( "[failed] " + url );
	}
}
