/// <summary>
/// The transport named by URLRequest.Send&lt;WWWRequest&gt;: the request goes out as a plain web
/// request (URLRequest sends every request over HTTP the same way).
/// </summary>
public class WWWRequest
{
}
