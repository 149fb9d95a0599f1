// Stand-in for XNA Framework 3.1's Microsoft.Xna.Framework.Media namespace, which the game imports
// but uses nothing of; this empty class only makes the namespace exist.
namespace Microsoft.Xna.Framework.Media
{
    static class MediaNamespace
    {
    }
}
