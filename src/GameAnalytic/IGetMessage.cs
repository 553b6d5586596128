/*
 * Contract for producing a message string; the clear flag defaults to true.
 */
namespace GameAnalytic
{
    public interface IGetMessage
    {
        string ToString(bool clear = true);
    }
}
