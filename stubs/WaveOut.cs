// Stand-in for the waveOut calls of winmm: there is no sound device here, so stopping and closing
// a device handle succeed without anything to do.
internal partial class Module1
{
    internal static uint waveOutReset(int hwo)
    {
        return 0u;
    }

    internal static uint waveOutClose(int hwo)
    {
        return 0u;
    }
}
