/*
 * Declares InitDelegate, a void callback that takes no arguments.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
