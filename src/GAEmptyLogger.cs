/*
 * Implements the logger interface with methods that discard every message.
 */
using UnityEngine;

public class GAEmptyLogger : IGALogger
{
	public void log( string data ) { }
	public void logStartRequest( string url ) { }
	public void logSuccessfulRequest( string url ) { }
	public void logFailedRequest( string url, string error ) { }
}
