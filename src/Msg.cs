/*
 * Defines message categories numbered from Status at 0 through Error at 4.
 */
namespace AlbeTro
{
    public enum Msg
    {
        Status = 0,
        Log,
        Info,
        Warning,
        Error
    }
}
