/*
 * Declares an empty internal class with no members.
 */
namespace Pipes
{
    class ProgressBar
    {

    }
}
