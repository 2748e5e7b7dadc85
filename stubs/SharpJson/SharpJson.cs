// Stand-in for SharpJson: the JsonDecoder class, which the game creates and does not call.
namespace SharpJson
{
    /// <summary>
    /// Empty here, unlike SharpJson's JsonDecoder, which decodes text.
    /// </summary>
    public class JsonDecoder
    {
    }
}
