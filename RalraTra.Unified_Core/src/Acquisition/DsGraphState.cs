/*
 * Four graph states, from no graph through stopped, paused and running.
 */
namespace RalraTra.Unified_Core.Acquisition
{
    public enum DSGraphState { NoGraph, Stopped, Paused, Running };
}
