/*
 * Recorder, pre-amplifier, contrast sort and microphone code run on calloc'd objects with fields
 * set at fixed offsets, and the expected numbers are worked by hand from 220-sample blocks and
 * histogram slots.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Module1;

public unsafe class AudioTests
{
    private static ETRecorder* NewRecorder(short* samples, int count)
    {
        ETRecorder* recorder = InitRecorder((ETRecorder*)calloc(1u, 1792u));
        *(short**)((nint)recorder + 224) = samples;
        *(int*)((nint)recorder + 228) = count;
        return recorder;
    }

    [Fact]
    public void RecorderStopsOnceAndNormalizesToTheThirdBlockPeak()
    {
        short* samples = stackalloc short[4 * 220 + 10];
        samples[0] = 1000;
        samples[220] = -2000;
        samples[440] = 3000;
        samples[660] = 6000;
        samples[880] = -1000;
        ETRecorder* recorder = NewRecorder(samples, 4 * 220 + 10);
        // The first stop request sets the state at offset 1780 to -3 and the flag at 248; a second
        // request leaves an already set state of 5 alone.
        Assert.True(RequestStop(recorder));
        Assert.Equal(-3, GetRecordState(recorder));
        Assert.Equal(1, *(sbyte*)((nint)recorder + 248));
        *(int*)((nint)recorder + 1780) = 5;
        Assert.True(RequestStop(recorder));
        Assert.Equal(5, GetRecordState(recorder));

        // Block peaks are 1000, 2000, 3000, 6000 and 1000, and the gain comes from the
        // third-loudest, 2000, scaled to 13106.8, about 6.553: -2000 becomes -13106.8, truncated
        // toward zero to -13106, and 6000 gives about 39320, clipped to 32767.
        NormalizeRecording(recorder);
        float gain = (float)(13106.7998046875 / 2000f);
        Assert.Equal((short)(1000 * (double)gain), samples[0]);
        Assert.Equal(-13106, samples[220]);
        Assert.Equal(32767, samples[660]);
        Assert.Equal((short)(-1000 * (double)gain), samples[880]);
        // Full scale maps to level 1 and silence to negative infinity.
        Assert.Equal(1d, PeakToLevel(recorder, 32767), 5);
        Assert.Equal(double.NegativeInfinity, PeakToLevel(recorder, 0));

        // A block clipped at -32768 has the peak 32768 and counts as the loudest.
        short* clipped = stackalloc short[4 * 220];
        // -32768 has magnitude 32768, beyond short range, so the gain is 13106.8 / 32768 and 1000
        // becomes 399.
        clipped[0] = clipped[220] = clipped[440] = -32768;
        clipped[660] = 1000;
        NormalizeRecording(NewRecorder(clipped, 4 * 220));
        Assert.Equal((short)(1000 * (double)(float)(13106.7998046875 / 32768f)), clipped[660]);
    }

    [Fact]
    public void FewerThanThreeBlocksLeaveTheRecordingUnchanged()
    {
        // With 219 samples, under one block, or 440, two blocks, there are fewer than three block
        // peaks and nothing changes.
        short* samples = stackalloc short[219];
        samples[5] = 1234;
        NormalizeVolume(NewRecorder(samples, 219), samples, 219);
        Assert.Equal(1234, samples[5]);
        short* twoBlocks = stackalloc short[440];
        twoBlocks[0] = 100;
        twoBlocks[220] = 200;
        NormalizeVolume(NewRecorder(twoBlocks, 440), twoBlocks, 440);
        Assert.Equal(100, twoBlocks[0]);
    }

    [Fact]
    public void PreAmplifierHistogramPercentilesGainAmplificationAndDecay()
    {
        PreAmplifier* amplifier = InitPreAmplifier((PreAmplifier*)calloc(1u, 1400u), 3d, 1000, 20000);
        short* samples = stackalloc short[1000];
        for (int index = 0; index < 1000; index++)
        {
            samples[index] = (short)(index < 500 ? 100 : -5000);
        }
        // Up to 1000 each slot is 10 wide and reports its middle, so 100 is slot 10, level 95;
        // above 1000 slots are 100 wide, so -5000, taken as 5000, is slot 150, level 4950, and the
        // two percentiles land in these halves.
        AddToHistogram(amplifier, samples, 1000);
        Assert.Equal(95, GetLowLevel(amplifier));
        Assert.Equal(4950, GetHighLevel(amplifier));
        // The initial 20000 over the high level 4950 is about 4.04, held at the maximum of 3; with
        // 9900 at offset 20 the gain fits 9900 / 4950 = 2.
        Assert.Equal(3d, ComputeGain(amplifier));
        *(int*)((nint)amplifier + 20) = 9900;
        Assert.Equal(2d, ComputeGain(amplifier));

        *(double*)((nint)amplifier + 56) = 2.5d;
        short* input = stackalloc short[] { -1000, 0, 20000, -32768 };
        short* output = stackalloc short[4];
        // At gain 2.5 from offset 56, 20000 gives 50000, clipped to 32767, and -32768 gives
        // -32767; an output shorter than the input is left unwritten.
        Amplify(amplifier, input, 4, output, 4);
        Assert.Equal(new short[] { -2500, 0, 32767, -32767 }, new[] { output[0], output[1], output[2], output[3] });
        output[0] = 9;
        Amplify(amplifier, input, 4, output, 3);
        Assert.Equal(9, output[0]);

        *(int*)((nint)amplifier + 68 + 20 * 4) += 1;
        // Decay halves the total at offset 64 from 1000 to 500 and slot 20's single count, in
        // 4-byte slots from offset 68, to 0.
        DecayHistogram(amplifier);
        Assert.Equal(500, *(int*)((nint)amplifier + 64));
        Assert.Equal(0, *(int*)((nint)amplifier + 68 + 20 * 4));
    }

    [Fact]
    public void LevelSlotsMapThreeRangesBothWays()
    {
        PreAmplifier* amplifier = (PreAmplifier*)calloc(1u, 1400u);
        // Above 1000 slots count up from 100 in steps of 100, so 1001 is slot 111; above 10000
        // they count from 200 in steps of 1000, so 10001 is slot 211; slot 234 is capped at 32700,
        // not 33500.
        Assert.Equal(new[] { 0, 1, 100, 111, 126, 200, 211, 233 }, new[] { 0d, 1d, 1000d, 1001d, 2550d, 10000d, 10001d, 32768d }.Select(value => GetSlot(amplifier, value)));
        Assert.Equal(new[] { 0, 5, 995, 1050, 2550, 9950, 10500, 32500, 32700 }, new[] { 0, 1, 100, 111, 126, 200, 211, 233, 234 }.Select(slot => GetSlotLevel(amplifier, slot)));
    }

    [Fact]
    public void EmptyHistogramKeepsTheGain()
    {
        PreAmplifier* amplifier = InitPreAmplifier((PreAmplifier*)calloc(1u, 1400u), 8d, 1000, 20000);
        // An empty histogram has no percentile, -1, and a gain of 1; silent samples fall in slot
        // 0, level 0.
        Assert.Equal(-1, GetPercentileLevel(amplifier, 15d));
        Assert.Equal(1d, ComputeGain(amplifier));
        short* quiet = stackalloc short[3];
        AddToHistogram(amplifier, quiet, 3);
        Assert.Equal(0, GetLowLevel(amplifier));
    }

    [Fact]
    public void ContrastComparesTheMeanWithTheTopTenth()
    {
        int[] values = { 50, 50, 50, 100, 50, 50, 50, 50, 50, 50 };
        fixed (int* first = values)
        {
            // One 100 among nine 50s gives mean 55 and top tenth 100, so (100 - 55) / 100 = 0.45,
            // and the array is left sorted descending; nine values have no top tenth and give NaN,
            // while all zeros give 1.
            Assert.Equal(0.45f, GetContrastValue(first, 10), 5);
            Assert.Equal(100, first[0]);
            Assert.True(float.IsNaN(GetContrastValue(first, 9)));
        }
        int[] zeros = new int[10];
        fixed (int* first = zeros)
        {
            Assert.Equal(1f, GetContrastValue(first, 10));
        }
    }

    [Fact]
    public void SortIsDescendingThroughPartitionAndHeapBranches()
    {
        Random random = new Random(7);
        int[] values = new int[100];
        for (int index = 0; index < values.Length; index++)
        {
            values[index] = random.Next(1000);
        }
        int[] expected = values.OrderByDescending(value => value).ToArray();
        int[] partitioned = (int[])values.Clone();
        fixed (int* first = partitioned)
        {
            // GetContrastValue sorts in place, so 100 random values check its partition path;
            // SortDescending with 0 as its third argument must give the same order.
            GetContrastValue(first, 100);
        }
        Assert.Equal(expected, partitioned);
        int[] heap = (int[])values.Clone();
        fixed (int* first = heap)
        {
            SortDescending(first, first + 100, 0, default(std.kc));
        }
        Assert.Equal(expected, heap);
    }

    [Fact]
    public void MicrophoneVolumeSteps()
    {
        // Raising 50 gives 52, raising 99 is capped at 100, and lowering 50 gives 49.
        MicrophoneController* controller = InitMicrophoneController((MicrophoneController*)calloc(1u, 4u));
        Assert.Equal(new[] { 52, 100, 49, 30 }, new[] { AdjustVolume(controller, 50, true), AdjustVolume(controller, 99, true), AdjustVolume(controller, 50, false), AdjustVolume(controller, 10, false) });
    }

    [Fact]
    public void StartPrintsThePeakLevelOfTheRecordingAsRead()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        short* samples = stackalloc short[4 * 220];
        samples[0] = 1000;
        samples[220] = 2000;
        samples[440] = 3000;
        samples[660] = 16384;
        WriteWaveFile(Path.Combine(folder, "start.wav"), samples, 4 * 220, 22050);
        StringWriter output = new StringWriter();
        // Empty console input and captured output let Main run unattended on the file just
        // written.
        Console.SetIn(new StringReader(""));
        Console.SetOut(output);
        Main(new[] { Path.Combine(folder, "start.wav") });
        Directory.Delete(folder, true);
        Assert.Contains("peak level 0.699,", output.ToString());
    }
}
