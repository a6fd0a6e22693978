/// <summary>
/// Logging contract for free-form messages and for the start, success and failure of requests to a
/// URL.
/// </summary>
internal interface IGALogger
{
	void log( string data );
	void logStartRequest( string url );
	void logSuccessfulRequest( string url );
	void logFailedRequest( string url, string error );
}
