// Stand-in for the Boo runtime (Boo.Lang): only the helper the game's scripts call.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // Boo's '+' on two strings: plain concatenation.
        public static string op_Addition(string left, string right)
        {
            return left + right;
        }
    }
}
