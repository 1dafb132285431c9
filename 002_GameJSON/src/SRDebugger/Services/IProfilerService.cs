/*
 * Declares average and last frame times and a circular buffer of frames. Each frame holds update,
 * other, render and total times as doubles.
 */
namespace SRDebugger.Services
{
    public interface IProfilerService
    {
        float AverageFrameTime { get; }
        float LastFrameTime { get; }
        CircularBuffer<ProfilerFrame> FrameBuffer { get; }
    }

    public struct ProfilerFrame
    {
        public double UpdateTime;
        public double OtherTime;
        public double RenderTime;
        public double FrameTime;
    }
}
