/*
 * Distinguishes default queued jobs from repetitive ones; Default is zero.
 */
namespace brimeLio.Utilities.Task
{
    public enum QueueJobsType
    {
        Default,
        RepetitiveJob
    }
}
