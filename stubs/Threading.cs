// Stand-in for the Xbox 360-only Thread.SetProcessorAffinity of XNA Framework 3.1. Here the
// operating system places the threads, so it does nothing.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
