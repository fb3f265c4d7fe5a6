/*
 * Holds one shared string constant made of a fixed run of X characters.
 */
namespace JallaVia
{
    public static class Constants
    {
        public const string FAKE_PASSWORD = "XXXXXXXXXXXX";
    }
}
